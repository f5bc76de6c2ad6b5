// Stand-in for UnityEngine.Time: the loop advances one fixed step (0.02 s) a frame, so
// deltaTime and fixedDeltaTime are the same; timeScale stays 1.
namespace UnityEngine
{
    public static class Time
    {
        internal static float levelLoadTime;

        public static float time { get; internal set; }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float timeScale { get { return 1f; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
    }
}
