/*
 * Names seventeen storefronts and sideload channels across mobile, desktop and console.
 */
namespace LanbeTra.GameKit
{
	public enum DistributionPlatfrom
	{
		IOSAppStore, OSXAppStore,
		GooglePlayStore, NVidiaTegraZone, AmazonAppStore, OuyaStore, AndroidSideload,
		WindowsStore, WindowsPhoneStore,
		Steam, GOG, Desura, DesktopSideload,
		NintendoWiiU, PSVita, PS4, XBoxOne
	}
}
