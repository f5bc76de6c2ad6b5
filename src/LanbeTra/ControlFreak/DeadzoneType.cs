/*
 * Names three deadzone styles: one clipping per axis, two circular ones.
 */
namespace LanbeTra.ControlFreak
{
	public enum DeadzoneType		{
		AxialClip,
		CircularClip, CircularMap
	};
}
