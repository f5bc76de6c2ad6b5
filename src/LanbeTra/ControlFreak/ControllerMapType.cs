/*
 * Names controller layouts, each a platform prefix joined to a controller model, grouped by
 * Android, Ouya, Windows 7, Windows 8 and OS X, plus GameStick, Unknown and None.
 */
namespace LanbeTra.ControlFreak
{
	public enum ControllerMapType
	{
		ANDROID_Generic, ANDROID_Broadcom, ANDROID_MogaProB,
		ANDROID_GameStick, ANDROID_Ouya,
		ANDROID_XBox360w, ANDROID_XBox360, ANDROID_Shield, ANDROID_SamsungGamePad,
		
		OUYA_Ps3, OUYA_XBox360w, OUYA_XBox360, OUYA_Ouya, OUYA_MogaProB,

		WIN7_XBox360w, WIN7_XBox360, WIN7_Ouya, WIN7_Ps3, WIN7_MotionInJoy,
			WIN7_GameStick, WIN7_TMHotasX,

		WIN8_XBox360w, WIN8_XBox360, WIN8_Ouya, WIN8_Ps3,
			WIN8_GameStick, WIN8_TMHotasX,

		OSX_XBox360w, OSX_XBox360, OSX_XBox360_Yosemite, OSX_GameStick,
			OSX_Ps3, OSX_MogaProB,

		GSTICK_GameStick, Unknown, None
	}
}
