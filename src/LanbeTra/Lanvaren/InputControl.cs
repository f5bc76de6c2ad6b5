using LanbeTra.GameKit;
using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// What input there is to read: a connected gamepad, a touch on the screen, and mouse and keys
	/// where the build allows them; and the mode being played.
	/// </summary>
	public static class InputControl
	{
		public static SorgenGameType SorgenGame;

		public static bool hasControllerConnection
		{
			get { return ControlFreak.ControlFreak.GetControllerConnection(); }
		}

		public static bool hasTouch
		{
			get { return Input.touchCount > 0; }
		}

		public static bool hasMouseKey
		{
			get { return GameSettings.availableInputs == InputTypeCombinations.Mouse_Keyboard_Controller; }
		}
	}
}
