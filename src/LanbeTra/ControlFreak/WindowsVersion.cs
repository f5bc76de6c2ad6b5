/*
 * Names two Windows versions, Win7 and Win8.
 */
namespace LanbeTra.ControlFreak
{
	public enum WindowsVersion		{ Win7, Win8 }
}
