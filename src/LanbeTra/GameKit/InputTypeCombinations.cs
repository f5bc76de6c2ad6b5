/*
 * Names three allowed input sets; every set includes a controller.
 */
namespace LanbeTra.GameKit
{
	public enum InputTypeCombinations	{TouchScreen_Controller, Mouse_Keyboard_Controller, Only_Controller}
}
