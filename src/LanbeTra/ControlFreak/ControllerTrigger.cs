/*
 * Names the two triggers of a controller, left and right.
 */
namespace LanbeTra.ControlFreak
{
	public enum ControllerTrigger	{ Left, Right };
}
