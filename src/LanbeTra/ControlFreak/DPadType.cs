/*
 * Names how a pad reports input: dual, buttons, axes or none.
 */
namespace LanbeTra.ControlFreak
{
	public enum DPadType		{ Dual, Button, Axis, None }
}
