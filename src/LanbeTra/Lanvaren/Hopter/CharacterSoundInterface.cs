/*
 * Plays the avatar's bounce, fall and wind-entry clips through a static instance assigned by the
 * last Awake, and mutes all three clips on level pause events.
 */
using UnityEngine;

using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Hopter {
    public class CharacterSoundInterface : MonoBehaviour {

        private static CharacterSoundInterface _instance = null;

        public static CharacterSoundInterface Instance {
            get {
                return _instance;
            }
        }

        public AudioSource bounce;
        public AudioSource fall;
        public AudioSource enterWindCurrent;

        /// <summary>
        /// Set when fall starts, so repeated play requests do not restart the clip; only a stop
        /// request clears it.
        /// </summary>
        private bool _isPlayingFall = false;

        void Awake () {
            _instance = this;

            LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);
        }

        public void PlaySound (HopterSoundType _soundType, bool _play = true) {
            // When sound is off, stop requests are ignored too.
            if (AudioManager.SoundOn) {
                switch (_soundType) {
                    // Bounce restarts from the beginning on every call, while the wind clip is
                    // played without any restart check.
                    case HopterSoundType.bounce : if (this.bounce != null && _play) {if (this.bounce.isPlaying) this.bounce.Stop(); this.bounce.Play();} else if (!_play && this.bounce != null) { this.bounce.Stop(); } break;
                    case HopterSoundType.fall : if (this.fall != null && _play && !_isPlayingFall) {this.fall.Play(); _isPlayingFall = true;} else if (!_play && this.fall != null) { this.fall.Stop(); _isPlayingFall = false;} break;
                    case HopterSoundType.enterWindCurrent : if (this.enterWindCurrent != null && _play) {this.enterWindCurrent.Play();} else if (!_play && this.enterWindCurrent != null) { this.enterWindCurrent.Stop(); }break;
                }
            }
        }

        public void OnPauseLevel (bool pause)
        {
            if (null != this.bounce)
                this.bounce.mute = pause;

            if (null != this.fall)
                this.fall.mute = pause;

            if (null != this.enterWindCurrent)
                this.enterWindCurrent.mute = pause;
        }

        public void OnDestroy ()
        {
            LevelManager.UnregisterFromPauseEvent(OnPauseLevel);
        }
    }
}
