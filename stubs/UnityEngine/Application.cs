// Stand-in for UnityEngine.Application: the host's settings (platform, language, data folder,
// the number of levels) and level loading, which the loop carries out at the end of the frame.
using UnityStandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public enum SystemLanguage
    {
        English = 10, French = 14, German = 15, Italian = 21, Spanish = 34
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; }
        public static SystemLanguage systemLanguage { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static int levelCount { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index);
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(System.Array.IndexOf(Engine.SceneNames, name));
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
