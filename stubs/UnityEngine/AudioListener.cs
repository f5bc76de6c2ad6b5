// Stand-in for UnityEngine.AudioListener: the listener's component and the global volume that
// mutes every sound at once. Nothing is played here.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
