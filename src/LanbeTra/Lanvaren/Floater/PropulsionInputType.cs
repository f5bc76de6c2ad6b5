/*
 * Names whether Floater propulsion comes from taps or from holding.
 */
namespace LanbeTra.Lanvaren.Floater
{
	public enum PropulsionInputType			{Tap, Hold}
}
