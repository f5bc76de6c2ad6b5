/*
 * Names four tutorials, one each for Hopter, Jumper, Runner, Floater.
 */
namespace LanbeTra.Lanvaren.UI
{
	public enum TutorialType            {Hopter, Jumper, Runner, Floater}
}
