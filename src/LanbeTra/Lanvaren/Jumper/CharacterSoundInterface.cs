/*
 * Plays the avatar's sounds through three AudioSources, reached through a static Instance set in
 * Awake. The compression source runs a sequence: shrink plays once per compression, a looping hold
 * follows when it ends, and letGo plays only after a shrink. _inHoney keeps the honey landing from
 * repeating until the next letGo. Nothing plays while AudioManager.SoundOn is false, and a level
 * pause mutes all three sources.
 */
using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Jumper {
    [RequireComponent(typeof(AudioSource))]
    public class CharacterSoundInterface : MonoBehaviour {
        public enum AudioClips {shrink, hold, letGo, bounceOff, honey, none};
        /// <summary>
        /// The last compression clip started; PlayHoldDelayed checks it to skip the hold once letGo
        /// has begun.
        /// </summary>
        private AudioClips _currentClip = AudioClips.none;

        public bool enableSounds = true;
        
        private static CharacterSoundInterface _instance = null;
        public static CharacterSoundInterface Instance {
            get {
                return _instance;
            }
        }

        public AudioClip compressionShrinking;
        public AudioClip compressionHolding;
        public AudioClip compressionLetGo;
        public AudioSource compression;
        public AudioSource landBounceOff;
        public AudioSource landHoney;

        /// <summary>
        /// _isCompressing is set by shrink and cleared by letGo or honey; _inHoney is set by honey
        /// and cleared by letGo.
        /// </summary>
        private bool _isCompressing;
        private bool _inHoney;
        
        private void Awake() {
            // Each Awake overwrites the shared instance, so the most recently woken component
            // wins; OnDestroy unregisters the pause handler added here.
            _instance = this;
            LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);
        }

        public void PlaySound(AudioClips _audioClip) {
            if(AudioManager.SoundOn) {
                switch (_audioClip) {
                    case AudioClips.bounceOff:
                        landBounceOff.Play();
                        break;
                    case AudioClips.honey:
                        if (!_inHoney) {
                            _isCompressing = false;
                            _inHoney = true;
                            landHoney.Play();
                        }
                        break;
                    case AudioClips.hold:
                        // hold has no guard, so each request restarts the looping clip from its
                        // start.
                        if (compression.isPlaying) {
                            compression.Stop();
                        }
                        compression.loop = true;
                        compression.clip = compressionHolding;
                        _currentClip = AudioClips.hold;
                        compression.Play();
                        break;
                    case AudioClips.letGo:
                        // Plays only while a compression is running, so repeated requests during
                        // one release play it once.
                        if (_isCompressing) {
                            if (compression.isPlaying) {
                                compression.Stop();
                            }
                            _inHoney = false;
                            _isCompressing = false;
                            compression.loop = false;
                            compression.clip = compressionLetGo;
                            _currentClip = AudioClips.letGo;
                            compression.Play();
                        }
                        break;
                    case AudioClips.shrink:
                        if (!_isCompressing) {
                            if (compression.isPlaying) {
                                compression.Stop();
                            }
                            _isCompressing = true;
                            compression.loop = false;
                            compression.clip = compressionShrinking;
                            _currentClip = AudioClips.shrink;
                            compression.Play();
                            // Queues the switch to the looping hold for when the shrink clip ends.
                            StartCoroutine(PlayHoldDelayed(compressionShrinking.length));
                        }
                        break;
                    case AudioClips.none:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Mutes rather than stops the sources, and disables the component while paused.
        /// </summary>
        public void OnPauseLevel(bool pause) {
            this.compression.mute = pause;
            this.landBounceOff.mute = pause;
            this.landHoney.mute = pause;

            this.enabled = !pause;
        }

        public void OnDestroy() {
            LevelManager.UnregisterFromPauseEvent(OnPauseLevel);
        }

        private IEnumerator PlayHoldDelayed(float _time) {
            // Waits one frame's deltaTime less than the clip: a 0.5 s clip at 0.016 s per frame
            // waits 0.484 s. If letGo started meanwhile, the hold is skipped.
            yield return new WaitForSeconds(_time - Time.deltaTime);
            if (_currentClip != AudioClips.letGo) {
                PlaySound(AudioClips.hold);
            }
        }
    }
}
