// Stand-in for UnityEngine.AudioSource and AudioClip: nothing is heard; a source keeps its clip,
// volume, mute, loop and pitch, plays when it is enabled on an active object if playOnAwake is
// set and stops when it is disabled (Engine.Send), and is playing from Play until Stop or,
// unless it loops, until its clip's length has passed.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float start;
        private float oneShotEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (Time.time < oneShotEnd) { return true; }
                return playing && clip != null && (loop || Time.time < start + clip.length);
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            start = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) { oneShotEnd = System.Math.Max(oneShotEnd, Time.time + clip.length); }
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = -1f;
        }
    }
}
