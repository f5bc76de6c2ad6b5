/*
 * Names two Android controller models, OuyaController and MogaProB.
 */
namespace LanbeTra.ControlFreak
{
	public enum AndroidBTHD			{ OuyaController, MogaProB }
}
