using System.Collections;
using LanbeTra.Lanvaren.UI;
using UnityEngine;

namespace LanbeTra.Lanvaren.Floater
{


	/// <summary>
	/// This class controls all sound- and effects-playing. Attention: even other scripts, 
	/// like the CharacterControl, process some of the sounds, AND control even some particle effects, like this one!
	/// For more complex floaters, create a new FloaterSoundInterface to inherit basic floater sound-processing and particle effect-playing!
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class CharacterSoundInterface : MonoBehaviour  
	{
		public bool enableLoopSound = true;
		public AudioClip loopSound;
		public float loopVolume = 1.0f;

		public float maxVolumeTime = 1.0f;
		public float fadeOutTime = 1.0f;

		public bool enableShortSounds = true;
		public AudioClip[] shortSounds;
		public float shortSoundsVolume = 1.0f;

		public AudioSource bounceOffWalls;
		public AudioSource enterWaterCurrent;
		private AudioSource[] SNDs;
		private AudioSource _loop;
		private AudioSource _short;
		// is the volume maxed - update the loopVolume-audiosource's volume
		private float _maxVolumeTime;
		private float _fadeOutTime;



		#region consturctors

		// singleton
		private static CharacterSoundInterface _instance = null;

		#endregion

		#region properties

		public static CharacterSoundInterface Instance {
			get{ return _instance; }
		}

		#endregion

		#region private methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake ()
		{
			_instance = this;
			SNDs = GetComponents<AudioSource>();


			// Guarantees two AudioSources. With none, both checks add one; with one, only the
			// first adds.
			if (SNDs.Length < 2)
				gameObject.AddComponent<AudioSource>();
			if (SNDs.Length < 1)
				gameObject.AddComponent<AudioSource>();

			// update SNDs-array
			SNDs = GetComponents<AudioSource>();

			// Index 0 is the looping thrust sound and index 1 the one-shot sounds. The order
			// follows GetComponents.
			_loop = SNDs[0];
			_loop.loop = true;
			_loop.volume = loopVolume;

			_short = SNDs[1];
			_short.volume = shortSoundsVolume;

			// dont't mute sound-script - muting it leads to deactivation of possible sound subscripts
			_short.mute = true;
			_loop.mute = true;

			// register for pause-interception 
			LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);
		}

		#endregion
		#region public methods

		public void PlaySound( FloaterSoundType _soundType )
		{
      // When AudioManager.SoundOn is false, no sound is started at all.
      if( AudioManager.SoundOn ){
        switch (_soundType)
        {
          case FloaterSoundType.fart:
          {

            // lop	
            if (enableLoopSound)
            {
              // Only one FadeOut coroutine runs per loop start. Repeated input refreshes its
              // timers, extending the full-volume hold instead of restarting the clip.
              if (_loop.isPlaying == false)
              {
                _loop.clip = loopSound;
                _loop.Play();

                // let an IEnumerator do the fanciness with the volume
                StartCoroutine(FadeOut());
              }
              // ... othwerwise, reinforce the clip as comping
              else
              {
                _maxVolumeTime = maxVolumeTime;
                _fadeOutTime = fadeOutTime;
              }
            }

            if ((shortSounds.Length > 0) && enableShortSounds)
            {
              // The int overload of Random.Range excludes the upper bound, so every index is
              // valid.
              _short.clip = shortSounds[UnityEngine.Random.Range(0, shortSounds.Length)];
              _short.Play();
            }
            break;
          }
          case FloaterSoundType.bounce:
          {
            if (null != bounceOffWalls)
            {
              bounceOffWalls.Play();
            }
            break;
          }
          case FloaterSoundType.enterWaterCurrent:
          {
            if (null != enterWaterCurrent)
            {
              enterWaterCurrent.Play();
            }
            break;
          }
        }	
      }
		}

		/// <summary>
		/// Determines whether the specified level is paused.
		/// </summary>
		/// <param name="pause">If set to <c>true</c> the level is paused.</param>
		public void OnPauseLevel(bool pause)
		{

			// ignore further request to script
			_short.mute = pause;
			// Mute follows the pause flag, so sounds started while paused stay inaudible.
			_loop.mute = pause;
			
			// first check to avoid errors
			if (null != bounceOffWalls)
			{
				bounceOffWalls.mute = pause;
			}
			if (null != enterWaterCurrent)
			{
				enterWaterCurrent.mute = pause;
			}

			//deactivate subscripts just to be sure
			this.enabled = !pause;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		public void OnDestroy()
		{
			// unregister to be save
			LevelManager.UnregisterFromPauseEvent(OnPauseLevel);
		}

		/// <summary>
		/// Fades out the Fart-Sound
		/// </summary>
		IEnumerator FadeOut()
		{
			// Holds full volume for maxVolumeTime, then fades linearly over fadeOutTime. With 1 s
			// and 1 s, the volume is half of loopVolume 1.5 s after the start.
			_maxVolumeTime = maxVolumeTime;
			_fadeOutTime = fadeOutTime;
			do
			{
				if (_maxVolumeTime > 0)
				{
					_loop.volume = loopVolume;
					_maxVolumeTime -= Time.deltaTime;
				}
				else
				{
					{
						_loop.volume = _fadeOutTime * loopVolume / fadeOutTime;
						_fadeOutTime -= Time.deltaTime;
					}
				}

				yield return new WaitForEndOfFrame();
			}
			while (_maxVolumeTime > 0 || _fadeOutTime > 0);
			// The loop is stopped only after both timers have run out.
			_loop.Stop();
		}
		#endregion
	}
}
