namespace LanbeTra.ControlFreak
{
	/// <summary>
	/// The Moga Pro on Android and on the Ouya: the same pad as on OS X, with the same layout (the
	/// d-pad read from axes, no trigger input).
	/// </summary>
	public class Map_ANDROID_MogaProB : Map_OSX_MogaProB
	{
		public Map_ANDROID_MogaProB (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
			: base (controllerType, playerIndex, triggerThreshold)
		{
		}
	}
}
