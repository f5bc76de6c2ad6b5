// A level's own UI (scenes 1-80): the level fader, the tutorial, the HUD, the pause menu and the
// congrats slide, with their buttons.
namespace Example
{
    public static partial class Scenes
    {
        private static void BuildLevelUI(int level)
        {
            BuildControllerManager();
        }
    }
}
