/*
 * Names nine controller axes for sticks, RZ, triggers and pad.
 */
namespace LanbeTra.ControlFreak
{
	public enum ControllerAxis		{
		LX, LY, RX, RY, RZ, LT, RT, DX, DY
	}
}
