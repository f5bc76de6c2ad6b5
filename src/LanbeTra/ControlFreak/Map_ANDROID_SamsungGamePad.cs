namespace LanbeTra.ControlFreak
{
	/// <summary>
	/// The Samsung Game Pad EI-GP20 on Android: an Android HID pad with the layout of the nVidia
	/// Shield map (d-pad and triggers read from axes).
	/// </summary>
	public class Map_ANDROID_SamsungGamePad : Map_ANDROID_nVidiaShield
	{
		public Map_ANDROID_SamsungGamePad (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
			: base (controllerType, playerIndex, triggerThreshold)
		{
		}
	}
}
