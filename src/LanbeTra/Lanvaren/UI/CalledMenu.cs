/*
 * Names sixteen menus or screens the interface can show, None first.
 */
namespace LanbeTra.Lanvaren.UI
{
	public enum CalledMenu                  {None, Main, Options, Credits, LevelSelect, Tutorial, Hud, Pause, Congrats, Quit, Restore, FadeLevel, GameComplete, OBBData, InGame, Achievments}
}
