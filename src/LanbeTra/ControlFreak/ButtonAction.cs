/*
 * Names three button checks: Pressed, UpFrame and DownFrame.
 */
namespace LanbeTra.ControlFreak
{
	public enum ButtonAction		{ Pressed, UpFrame, DownFrame };
}
