/*
 * Plays the runner character's sounds through two AudioSources: one for the character (steps,
 * jump-off, landing, sliding) and one for slime and speed-zone entry sounds. Callers pass an
 * AudioClips value to PlaySound, which picks a clip, updates the running and sliding flags and
 * sets the step timer. Update keeps step sounds repeating while a running flag stays on, and
 * counts the timer down. Sliding is a chain: the start clip plays once, a coroutine switches to
 * the looping middle clip when it ends, and the end clip stops the loop. Both sources start muted,
 * and only OnPauseLevel(false) unmutes them.
 */
using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Runner{
	
	/// <summary>
	/// Character sound interface. Stores audio clips that are used in runner. Calls them depending on runner states.
	/// </summary>
	[RequireComponent (typeof (AudioSource))]
	public class CharacterSoundInterface : MonoBehaviour {
		
		
		/// <summary>
		/// Enum containing all available clips.
		/// </summary>
		public enum AudioClips{
			runNormal,
			runSlime,
			jumpOff,
			changeDirection,
			floorSlidingNormalStart,
			floorSlidingNormalMid,
			floorSlidingNormalEnd,
			enterSlime,
			enterSpeedZone,
			land,
			none
		}
		
		/// <summary>
		/// Set in Awake, so the instance that woke last wins; null until any instance has woken.
		/// </summary>
		private static CharacterSoundInterface _instance = null;
        public static CharacterSoundInterface Instance {get { return _instance; }}

        /// <summary>
        /// Enable disable sounds for character.
        /// </summary>
        public bool enableSounds = true;

		/// <summary>
		/// Only for running. Clips which should be played. Play randomly.
		/// </summary>
		public AudioClip[] runNormals, runSlimes, jumpOffs;
		/// <summary>
		/// Only for changing running direction.
		/// </summary>
		public AudioClip land, changeDirection;
		/// <summary>
		/// Only for sliding.
		/// </summary>
		public AudioClip floorSlidingNormalStart, floorSlidingNormalMiddle, floorSlidingNormalEnd, floorSlidingSlime;
		/// <summary>
		/// Only for entering speed zone.
		/// </summary>
		public AudioClip enterSlime, enterSpeedZone;
		/// <summary>
		/// Time between steps.
		/// </summary>
		public float timeBetweenSteps = 0.1f;
		/// <summary>
		/// Audiosource of the character.
		/// </summary>
		public AudioSource _audioSourceCharacter;
		/// <summary>
		/// Audiosource used for environment sounds such as sliding speed zones.
		/// </summary>
		public AudioSource _audioSourceEnvironment;

		private AudioClips _currentClip = AudioClips.none;
		private bool _isSlidingNormal = false;
		private bool _isRunningNormal = false;
		private bool _isRunningSlime = false;
		/// <summary>
		/// Copied once in Awake, so changing timeBetweenSteps later has no effect on the step
		/// delay.
		/// </summary>
		private float _timeBetweenSteps;
		/// <summary>
		/// Seconds left before the next step may play; PlaySound sets it and Update lowers it each
		/// frame, so a value at or below zero allows a step.
		/// </summary>
		private float _waitForNextStep;

		
		void Awake(){
			_instance = this;
			
			_audioSourceCharacter.playOnAwake = false;
			_audioSourceEnvironment.playOnAwake = false;
			
			_timeBetweenSteps = timeBetweenSteps;
			
			// Muted here and by the none case; within this class only OnPauseLevel(false) sets
			// mute back to false.
			_audioSourceCharacter.mute = true;
			_audioSourceEnvironment.mute = true;
			
			// OnDestroy unregisters with a delegate built from the same method and target.
			LevelManager.RegisterForPauseLevelEvent (new PauseHandler(OnPauseLevel));
		}
		
		/// <summary>
		/// Play specified AudioClip
		/// </summary>
		/// <param name="_audioClip">
		/// AudioClip that should be played.
		/// </param>
		public void PlaySound(AudioClips _audioClip){
            // With sound off in AudioManager the whole switch is skipped, so no flags, clips or
            // timers change either.
            if (AudioManager.SoundOn)
			switch(_audioClip){
			case AudioClips.runNormal:
				// A step plays only once the timer has run out, no slide is active and the
				// character source is idle, so steps never cut into a slide or another clip.
				if(_waitForNextStep <= 0.0f && !_isSlidingNormal && !_audioSourceCharacter.isPlaying){
					_isRunningNormal = true;
					_isRunningSlime = false;
					_audioSourceCharacter.loop = false;
					_currentClip = AudioClips.runNormal;
					_audioSourceCharacter.clip = runNormals[Random.Range(0, runNormals.Length)];
						_audioSourceCharacter.PlayOneShot(runNormals[Random.Range(0, runNormals.Length)]);
					_waitForNextStep = _timeBetweenSteps;
				}
				break;
			case AudioClips.runSlime:
				if(_waitForNextStep <= 0.0f && !_isSlidingNormal && !_audioSourceCharacter.isPlaying){
					_isRunningNormal = false;
					_isRunningSlime = true;
					_audioSourceCharacter.loop = false;
					_currentClip = AudioClips.runSlime;
					_audioSourceCharacter.clip = runSlimes[Random.Range(0, runSlimes.Length)];
						_audioSourceCharacter.PlayOneShot(runSlimes[Random.Range(0, runSlimes.Length)]);
					_waitForNextStep = _timeBetweenSteps;
				}
				break;
			case AudioClips.land:
				if(!_isSlidingNormal && land != null){
					_currentClip = AudioClips.land;
					_audioSourceCharacter.clip = land;
					_audioSourceCharacter.PlayOneShot(land);
					// The landing clip's length becomes the step delay, so steps wait for it to
					// finish; e.g. a 0.4 s clip holds steps back for 0.4 s.
					_waitForNextStep = land.length;
				}
				break;
			case AudioClips.jumpOff:
					// Clearing both running flags stops Update from repeating steps until a run
					// sound is requested again.
					_isRunningNormal = false;
					_isRunningSlime = false;
					_audioSourceCharacter.PlayOneShot(jumpOffs[Random.Range(0, jumpOffs.Length)]);
					_currentClip = AudioClips.jumpOff;
				break;
			case AudioClips.changeDirection:
				_audioSourceCharacter.PlayOneShot(changeDirection);
				_currentClip = AudioClips.changeDirection;
				break;
			case AudioClips.floorSlidingNormalStart:
				// The guard keeps repeated start requests during one slide from restarting the
				// start clip or scheduling a second mid-clip coroutine.
				if(!_isSlidingNormal){
					_isRunningNormal = false;
					_isRunningSlime = false;
					_isSlidingNormal = true;
					if(_audioSourceCharacter.isPlaying){
						_audioSourceCharacter.Stop();
					}
					_audioSourceCharacter.loop = false;
					_currentClip = AudioClips.floorSlidingNormalStart;
					_audioSourceCharacter.clip = floorSlidingNormalStart;
					_audioSourceCharacter.Play();
					StartCoroutine(PlayFloorSlidingNormalMidDelayed(floorSlidingNormalStart.length));
				}
				break;
			case AudioClips.floorSlidingNormalMid:
				if(_audioSourceCharacter.isPlaying){
					_audioSourceCharacter.Stop();
				}
				// Looping keeps the middle clip going however long the slide lasts, until the end
				// clip or the none case replaces it.
				_audioSourceCharacter.loop = true;
				_currentClip = AudioClips.floorSlidingNormalMid;
				_audioSourceCharacter.clip = floorSlidingNormalMiddle;
				_audioSourceCharacter.Play();
				break;
			case AudioClips.floorSlidingNormalEnd:
				// Only a started slide can end; clearing the flag lets steps resume and makes a
				// still-waiting mid-clip coroutine do nothing.
				if(_isSlidingNormal){
					if(_audioSourceCharacter.isPlaying){
						_audioSourceCharacter.Stop();
					}
					_isSlidingNormal = false;
					_audioSourceCharacter.loop = false;
					_currentClip = AudioClips.floorSlidingNormalEnd;
					_audioSourceCharacter.clip = floorSlidingNormalEnd;
					_audioSourceCharacter.Play();
				}
				break;
			case AudioClips.enterSlime:
				// Zone entry sounds use the environment source, so they never interrupt character
				// clips; a new entry restarts that source.
				if(_audioSourceEnvironment.isPlaying){
					_audioSourceEnvironment.Stop();
				}
				_audioSourceEnvironment.clip = enterSlime;
				_audioSourceEnvironment.Play();
				break;
			case AudioClips.enterSpeedZone:
				if(_audioSourceEnvironment.isPlaying){
					_audioSourceEnvironment.Stop();
				}
				_audioSourceEnvironment.clip = enterSpeedZone;
				_audioSourceEnvironment.Play();
				break;
			case AudioClips.none:
				// Full reset of flags and clips; both sources stay muted until
				// OnPauseLevel(false).
				_isRunningNormal = false;
				_isRunningSlime = false;
				_isSlidingNormal = false;
				_currentClip = AudioClips.none;
				_audioSourceCharacter.clip = null;
				_audioSourceEnvironment.clip = null;
				_audioSourceCharacter.mute = true;
				_audioSourceEnvironment.mute = true;
				break;
			}
		}
		
		/// <summary>
		/// Pause for level
		/// </summary>
		/// <param name="pause">If set to <c>true</c> pause.</param>
		public void OnPauseLevel(bool pause){
			_audioSourceCharacter.mute = pause;
			_audioSourceEnvironment.mute = pause;
			// Disabling the component also stops Update, so the step timer freezes while paused.
			enabled = !pause;
		}
		
		public void OnDestroy(){
			LevelManager.UnregisterFromPauseEvent(new PauseHandler(OnPauseLevel));
        }

        IEnumerator PlayFloorSlidingNormalMidDelayed(float _time){
			// Waits one frame less than the clip length so the loop starts as the start clip ends;
			// e.g. a 0.5 s clip at 0.016 s per frame waits 0.484 s.
			yield return new WaitForSeconds(_time - Time.deltaTime);
			// The flag check drops the switch if the slide ended or was reset during the wait.
			if(_isSlidingNormal) PlaySound(AudioClips.floorSlidingNormalMid);
		}

		void Update(){
			// Steps go on only while a running flag is on and a clip is set.
			if(!_audioSourceCharacter.isPlaying && _audioSourceCharacter.clip != null && _isRunningNormal && _waitForNextStep <= 0.0f){
				PlaySound(AudioClips.runNormal);
				_waitForNextStep = _timeBetweenSteps;
			}
			if(!_audioSourceCharacter.isPlaying && _audioSourceCharacter.clip != null && _isRunningSlime && _waitForNextStep <= 0.0f){
				PlaySound(AudioClips.runSlime);
				_waitForNextStep = _timeBetweenSteps;
			}
			// No timer check here, but PlaySound's own checks still decide whether the step plays.
			if(_isRunningNormal && !_audioSourceCharacter.isPlaying && _currentClip == AudioClips.runNormal){
				PlaySound(AudioClips.runNormal);
			}
			// Counts down only while positive, so the value ends just at or below zero instead of
			// drifting further.
			if(_waitForNextStep > 0.0f){
				_waitForNextStep -= Time.deltaTime;
			}
		}
	}
}
