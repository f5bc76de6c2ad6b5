/*
 * Names three directional inputs: left stick, right stick and pad.
 */
namespace LanbeTra.ControlFreak
{
	public enum ControllerStick		{ LeftStick, RightStick, DPad };
}
