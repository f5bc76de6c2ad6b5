/*
 * Names how a trigger reports input: dual, button, axis, rocker, none.
 */
namespace LanbeTra.ControlFreak
{
	public enum TriggerType		{ Dual, Button, Axis, Rocker, None };
}
