/*
 * Names seven platforms a controller can run on, desktop and mobile.
 */
namespace LanbeTra.ControlFreak
{
	public enum ControllerPlatform
	{
		MacOS,
		iOS,
		Windows7, Windows8,
		Android, Ouya, GameStick
	}
}
