/*
 * Names the two directions a wheel can turn: left, right.
 */
namespace LanbeTra.Lanvaren.UI
{
	public enum WheelTurnDirection          {Left, Right}
}
