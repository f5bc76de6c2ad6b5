/*
 * Plays one-shot UI sounds and cross-fades background music. The scene instance registers itself
 * in Awake so the static PlaySound and StopSound calls can reach it; before that they are silently
 * ignored. Sound on/off is a static flag loaded from and saved to GameProgressData, and switching
 * it off stops every one-shot source and mutes the music. PlayBackgroundSound only records the
 * wanted music set; Update fades the current track out, loads a random track for that set from
 * Resources, then fades it back in.
 */
using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Music sets; none means no track chosen, and as a target it has no clip case in Update.
        /// </summary>
        public enum AudioClipsBG
		{
			runner,
			hopter,
			floater,
			jumper,
			gui,
			none
		};

        public bool enableBackgroundSounds = true;
        /// <summary>
        /// Volume moves by deltaTime/(fadingTime/2+1) per frame, so the default 1.0 gives 1/1.5 per
        /// second and a full fade from 0.7 takes about 1.05 s.
        /// </summary>
        public float fadingTime = 1.0f;
        /// <summary>
        /// Ceiling the music fades in to.
        /// </summary>
        private float _volumeMax = 0.7f;

		public AudioSource nextLevel;
        public AudioSource changeBundle;
        public AudioSource buttonConfirm;
        public AudioSource buttonBack;
        public AudioSource pauseGame_Activate;
        public AudioSource startLevel;
        public AudioSource denialSound;
        public AudioSource star_Rating_1;
        public AudioSource star_Rating_2;
        public AudioSource star_Rating_3;
        public AudioSource cashRegister;
        public AudioSource applause;
        public AudioSource button_Click;
        public AudioSource end_Applause;
        public AudioSource backgroundSound;
        public AudioSource levelEnd_Collectible_Small;
        public AudioSource levelEnd_Collectible_Medium;
        public AudioSource levelEnd_Collectible_Big;

		/// <summary>
		/// Update compares these two; while they differ it fades out and then switches, so setting
		/// only _nextBG is enough to request a change.
		/// </summary>
		private AudioClipsBG _currentBG = AudioClipsBG.none;
		private AudioClipsBG _nextBG = AudioClipsBG.none;
        private AudioClipsGUI _currentClip = AudioClipsGUI.none;
		private AudioClip _backgroundClip;
        private bool _isCountingPoints = false;

        static private AudioManager _instance;
        static private bool _soundsOn = true;
        /// <summary>
        /// Set once music has been requested with sound on; ToggleSounds uses it to start menu
        /// music if nothing was requested while muted.
        /// </summary>
        static private bool _startedBackGround;

        static public AudioManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The setter changes only the static flag; unlike ToggleSounds it neither saves the
        /// setting nor stops or mutes any source.
        /// </summary>
        static public bool SoundOn
        {
            get { return _soundsOn; }
            set { _soundsOn = value; }
        }


        public void Awake()
        {
            // The last instance to run Awake is the one the static wrappers use.
            _instance = this;
		}

        public void Start()
        {
			// The stored setting decides whether the music source starts muted.
			_soundsOn = GameProgressData.Sound;
            backgroundSound.mute = (!_soundsOn);
        }

        public void ToggleSounds()
        {
            _soundsOn = !_soundsOn;
			GameProgressData.Sound = _soundsOn;

            // Turning off stops all one-shot sources now, since _PlaySound starts no new ones
            // while off; the music is only muted, so it keeps its place.
            if(!_soundsOn) {
                nextLevel.Stop();
                changeBundle.Stop();
                buttonConfirm.Stop();
                buttonBack.Stop();
                pauseGame_Activate.Stop();
                startLevel.Stop();
                denialSound.Stop();
                star_Rating_1.Stop();
                star_Rating_2.Stop();
                star_Rating_3.Stop();
                cashRegister.Stop();
                applause.Stop();
                button_Click.Stop();
                end_Applause.Stop();
                levelEnd_Collectible_Small.Stop();
                levelEnd_Collectible_Medium.Stop();
                levelEnd_Collectible_Big.Stop();

                backgroundSound.mute = true;
            }
            else
            {
                backgroundSound.mute = false;
                // If PlayBackgroundSound was only ever called while muted it did nothing, so menu
                // music is requested here.
                if (!_startedBackGround)
                {
					PlayBackgroundSound(AudioClipsBG.gui);
                }
            }
        }


        static public void PlaySound(AudioClipsGUI clip)
        {
            if (null != _instance) {
                _instance._PlaySound (clip);
            }
        }

        /// <summary>
        /// Passing none makes _StopSound stop every one-shot source.
        /// </summary>
        static public void StopSound()
        {
            if (null != _instance)
            {
                _instance._StopSound(AudioClipsGUI.none);
            }
        }

        static public void StopSound(AudioClipsGUI clip)
        {
            if (null != _instance)
            {
                _instance._StopSound(clip);
            }
        }

        private void _PlaySound ( AudioClipsGUI _audioClip )
		{
			// Requests while sound is off are dropped, not queued; values without a case,
			// including none, do nothing.
			if ( _soundsOn ) {
				switch ( _audioClip ) {
				case AudioClipsGUI.nextLevel:
					nextLevel.Play ();
					break;
				case AudioClipsGUI.changeBundle:
					changeBundle.Play ();
					break;
				case AudioClipsGUI.buttonConfirm:
					buttonConfirm.Play ();
					break;
				case AudioClipsGUI.buttonBack:
					buttonBack.Play ();
					break;
				case AudioClipsGUI.pauseGame_Activate:
					pauseGame_Activate.Play ();
					break;
				case AudioClipsGUI.startLevel:
					startLevel.Play ();
					break;
				case AudioClipsGUI.denialSound:
					denialSound.Play ();
					break;
				case AudioClipsGUI.star_Rating_1:
					star_Rating_1.Play ();
					break;
				case AudioClipsGUI.star_Rating_2:
					star_Rating_2.Play ();
					break;
				case AudioClipsGUI.star_Rating_3:
					star_Rating_3.Play ();
					break;
				case AudioClipsGUI.cashRegister:
					cashRegister.Play ();
					break;
				case AudioClipsGUI.applause:
					applause.Play ();
					break;
				case AudioClipsGUI.button_Click:
					button_Click.Play ();
					break;
				case AudioClipsGUI.end_Applause:
					end_Applause.Play ();
					break;
				case AudioClipsGUI.levelEnd_Collectible_Small:
					levelEnd_Collectible_Small.Play ();
					break;
				case AudioClipsGUI.levelEnd_Collectible_Medium:
					levelEnd_Collectible_Medium.Play ();
					break;
				case AudioClipsGUI.levelEnd_Collectible_Big:
					levelEnd_Collectible_Big.Play ();
					break;
				default:
					break;
				}
			}
        }

        private void _StopSound(AudioClipsGUI clip)
        {
            switch (clip)
            {
                case AudioClipsGUI.nextLevel:
                    nextLevel.Stop();
                    break;
                case AudioClipsGUI.changeBundle:
                    changeBundle.Stop();
                    break;
                case AudioClipsGUI.buttonConfirm:
                    buttonConfirm.Stop();
                    break;
                case AudioClipsGUI.buttonBack:
                    buttonBack.Stop();
                    break;
                case AudioClipsGUI.pauseGame_Activate:
                    pauseGame_Activate.Stop();
                    break;
                case AudioClipsGUI.startLevel:
                    startLevel.Stop();
                    break;
                case AudioClipsGUI.denialSound:
                    denialSound.Stop();
                    break;
                case AudioClipsGUI.star_Rating_1:
                    star_Rating_1.Stop();
                    break;
                case AudioClipsGUI.star_Rating_2:
                    star_Rating_2.Stop();
                    break;
                case AudioClipsGUI.star_Rating_3:
                    star_Rating_3.Stop();
                    break;
                case AudioClipsGUI.cashRegister:
                    cashRegister.Stop();
                    break;
                case AudioClipsGUI.applause:
                    applause.Stop();
                    break;
                case AudioClipsGUI.button_Click:
                    button_Click.Stop();
                    break;
                case AudioClipsGUI.end_Applause:
                    end_Applause.Stop();
                    break;
                case AudioClipsGUI.levelEnd_Collectible_Small:
                    levelEnd_Collectible_Small.Stop();
                    break;
                case AudioClipsGUI.levelEnd_Collectible_Medium:
                    levelEnd_Collectible_Medium.Stop();
                    break;
                case AudioClipsGUI.levelEnd_Collectible_Big:
                    levelEnd_Collectible_Big.Stop();
                    break;
                // Here none means stop all, whereas _PlaySound ignores it.
                case AudioClipsGUI.none:
                    nextLevel.Stop();
                    changeBundle.Stop();
                    buttonConfirm.Stop();
                    buttonBack.Stop();
                    pauseGame_Activate.Stop();
                    startLevel.Stop();
                    denialSound.Stop();
                    star_Rating_1.Stop();
                    star_Rating_2.Stop();
                    star_Rating_3.Stop();
                    cashRegister.Stop();
                    applause.Stop();
                    button_Click.Stop();
                    end_Applause.Stop();
                    levelEnd_Collectible_Small.Stop();
                    levelEnd_Collectible_Medium.Stop();
                    levelEnd_Collectible_Big.Stop();
                    break;
                default:
                    break;
            }
        }

        public void PlayBackgroundSound(AudioClipsBG _bgClip)
		{
			// With sound off the request is ignored entirely, so _nextBG keeps its old target.
			if (_soundsOn) {
				_startedBackGround = true;
				if (_bgClip != _nextBG) {
					_nextBG = _bgClip;
				}
			}
        }

        /// <summary>
        /// Coroutine form of the fade-out, swap and fade-in that Update performs, stepping once per
        /// fixed update; it picks no track itself and plays whatever _backgroundClip holds.
        /// </summary>
        IEnumerator FadeToSound()
        {
            while (backgroundSound.volume > 0)
            {
                backgroundSound.volume -= Time.deltaTime / (fadingTime / 2 + 1);
                yield return new WaitForFixedUpdate();
            }

            backgroundSound.clip = _backgroundClip;
            // Releases assets no longer referenced, such as the previous clip now that the source
            // holds the new one.
            Resources.UnloadUnusedAssets();

            backgroundSound.mute = !_soundsOn;
            backgroundSound.Play();

            // The last step can overshoot _volumeMax a little, e.g. 0.69 plus a 0.02 step gives
            // 0.71.
            while (backgroundSound.volume < _volumeMax)
            {
                backgroundSound.volume += Time.deltaTime / (fadingTime / 2 + 1);
                yield return new WaitForFixedUpdate();
            }
        }

        void Update()
        {
            // While a change is pending each frame lowers the volume, and the new clip is swapped
            // in only once the volume is at zero, so a switch never cuts loud music.
            if (_currentBG != _nextBG)
            {
                if (backgroundSound.volume > 0)
                {
                    backgroundSound.volume -= Time.deltaTime / (fadingTime / 2 + 1);
                }
                else
                {
                    // Each set picks one of two tracks at about even odds via Range(-1,1) > 0;
                    // with none as target no case matches and _backgroundClip keeps whatever it
                    // last held.
                    switch (_nextBG)
                    {
                        case AudioClipsBG.runner: _backgroundClip = (UnityEngine.Random.Range(-1.0f, 1.0f) > 0) ? Resources.Load("Audio/Music/RUN_business-model") as AudioClip : Resources.Load("Audio/Music/RUN_online-presentation") as AudioClip; break;
                        case AudioClipsBG.hopter: _backgroundClip = (UnityEngine.Random.Range(-1.0f, 1.0f) > 0) ? Resources.Load("Audio/Music/HOP_raindrops-keep-falling-on-your-smile") as AudioClip : Resources.Load("Audio/Music/HOP_the-good-life") as AudioClip; break;
                        case AudioClipsBG.floater: _backgroundClip = (UnityEngine.Random.Range(-1.0f, 1.0f) > 0) ? Resources.Load("Audio/Music/FLT_cute-little-kitty") as AudioClip : Resources.Load("Audio/Music/FLT_happiness") as AudioClip; break;
                        case AudioClipsBG.jumper: _backgroundClip = (UnityEngine.Random.Range(-1.0f, 1.0f) > 0) ? Resources.Load("Audio/Music/JMP_positive-outlook") as AudioClip : Resources.Load("Audio/Music/JMP_upbeat-feeling") as AudioClip; break;
                        case AudioClipsBG.gui: _backgroundClip = (UnityEngine.Random.Range(-1.0f, 1.0f) > 0) ? Resources.Load("Audio/Music/MENU_beach-party") as AudioClip : Resources.Load("Audio/Music/MENU_ukulele-in-my-heart") as AudioClip; break;
                    }

                    backgroundSound.clip = _backgroundClip;
					Resources.UnloadUnusedAssets();

                    // Mute follows the current flag, so a switch requested before muting still
                    // plays silently.
                    backgroundSound.mute = !_soundsOn;
                    backgroundSound.Play();

					// Marking the switch done lets the branch below fade in; with none as current
					// that branch is skipped and the volume stays at zero.
					_currentBG = _nextBG;
                }
            }
            else if (backgroundSound.volume < _volumeMax && _currentBG != AudioClipsBG.none)
            {
                // Fades in at the same rate as the fade-out until the volume reaches _volumeMax.
                backgroundSound.volume += Time.deltaTime / (fadingTime / 2 + 1);
            }
        }
    }
}
