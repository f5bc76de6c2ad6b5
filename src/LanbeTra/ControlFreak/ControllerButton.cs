/*
 * Names seventeen controller buttons: face, shoulder, stick, trigger, pad and menu.
 */
namespace LanbeTra.ControlFreak
{
	public enum ControllerButton	{
		A, B, X, Y,
		LB, RB, L3, R3, LT, RT,
		DU, DD, DL, DR,
		START, SELECT, SYSTEM
	}
}
