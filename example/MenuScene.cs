// The menu scene (0, and 81 "Empty"): the game's managers and every menu slide with its buttons
// and the level select's parts.
namespace Example
{
    public static partial class Scenes
    {
        private static void BuildMenuScene()
        {
        }
    }
}
