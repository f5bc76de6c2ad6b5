/*
 * Names a resolution override: None, P1080 or P720.
 */
namespace LanbeTra.GameKit
{
	public enum OverrideResolution		{None, P1080, P720}
}
