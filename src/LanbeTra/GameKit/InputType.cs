/*
 * Names five input devices, with mouse and keys also as one.
 */
namespace LanbeTra.GameKit
{
	public enum InputType				{TouchScreen, Mouse, Keyboard, Controller, MouseAndKeys}
}
