/*
 * Names seven device classes, from desktop and console to phone.
 */
namespace LanbeTra.GameKit
{
	public enum HardwarePlatform		{Desktop, Console, Embedded, Mobile, Tablet, Phone, MobileConsole}
}
