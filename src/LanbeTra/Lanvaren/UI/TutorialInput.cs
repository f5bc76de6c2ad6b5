/*
 * Names whether a tutorial shows touch or controller input.
 */
namespace LanbeTra.Lanvaren.UI
{
	public enum TutorialInput           {TutorialTouch, TutorialController}
}
