/*
 * Names three Floater input models: angular swipe, split-screen tap, ControlFreak.
 */
namespace LanbeTra.Lanvaren.Floater
{
	public enum ControlsModel           {AngularSwipe, ScreenSplitTap, ControlFreak}
}
