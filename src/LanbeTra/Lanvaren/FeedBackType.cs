/*
 * Names six feedback events: death zone, collectible, clock, level start, end, timeout.
 */
namespace LanbeTra.Lanvaren
{
	public enum FeedBackType				{DeathZone, Collectible, Clock, LevelStart, LevelEnd, TimeOut}
}
