// The host's part, which Unity plays for the game: its settings, the build's scenes and their
// names, and the start of scene 0.
using System.IO;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static class Host
    {
        /// <summary>0 the menu scene, 1-80 the levels, 81 the menu scene again, loaded by name.</summary>
        public const int LEVELS = 80;
        public const string EMPTY = "Empty";

        public static bool Done
        {
            get { return Engine.QuitRequested; }
        }

        public static void Start(string dataPath, bool debug, bool android)
        {
            Engine.Reset();
            Directory.CreateDirectory(dataPath);
            Engine.PersistentDataPath = Path.GetFullPath(dataPath);
            Engine.Platform = android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
            var names = new string[LEVELS + 2];
            names[0] = "Menu";
            for (int i = 1; i <= LEVELS; i++) { names[i] = "Level" + i; }
            names[LEVELS + 1] = EMPTY;
            Engine.SceneNames = names;
            Scenes.Debug = debug;
            Scenes.Android = android;
            Engine.SceneBuilder = Scenes.Build;
            Engine.Start(0);
        }
    }
}
