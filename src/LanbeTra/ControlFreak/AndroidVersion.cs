/*
 * Names three Android system flavours: Google, Ouya and GameStick.
 */
namespace LanbeTra.ControlFreak
{
	public enum AndroidVersion		{
		Google, Ouya, GameStick
	}
}
