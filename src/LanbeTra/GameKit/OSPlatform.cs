/*
 * Names seven operating systems: desktop, mobile and two Windows variants.
 */
namespace LanbeTra.GameKit
{
	public enum OSPlatform				{Windows, OSX, Linux, IOS, Android, WindowsPhone, WindowsRT}
}
