/*
 * Collects the sounds played on pickups and serves them through a static Instance that points to
 * the last object to run Awake. Awake takes up to three AudioSources from this object in component
 * order: the first two play the two random clip sets, the third plays happy sounds. PlaySound
 * picks a random clip from each enabled, non-empty set and plays it after its delay.
 * PlayRandomHappySound counts a streak of pickups that fall within maxTimeBetweenCollectibles of
 * each other, timed by a counter that advances only in Update, so disabling the component on pause
 * freezes that clock.
 */
using UnityEngine;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren
{
    public class CollectibleSoundInterface : MonoBehaviour
    {
        public AudioClip[] SND1;
        public float delaySND1;
        public bool enableSND1 = true;
        public AudioClip[] SND2;
        public float delaySND2;
        public bool enableSND2 = true;
        AudioSource[] SNDs;


        public AudioClip[] randomHappySounds;

        AudioSource _SND1;
        AudioSource _SND2;
        AudioSource _rHappySound;

        private float _time;
        private float _collectibleTime;
        private int _collectedCollectibles;

        public float maxTimeBetweenCollectibles=1.0f;

        static CollectibleSoundInterface _instance = null;

        public static CollectibleSoundInterface Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
			_instance = this;
            SNDs = GetComponents<AudioSource>();
            if (SNDs.Length > 0)
                _SND1 = SNDs[0];
            if (SNDs.Length > 1)
                _SND2 = SNDs[1];
            if (SNDs.Length > 2)
                _rHappySound = SNDs[2];


			LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);
        }

		public void OnPauseLevel(bool pause)
		{
			enabled= !pause;
		}

		public void OnDestroy()
		{
			LevelManager.UnregisterFromPauseEvent(OnPauseLevel);
		}

		public void PlaySound()
		{
			if (AudioManager.SoundOn)
			{
				if (SND1.Length > 0 && enableSND1)
				{
					_SND1.clip = SND1[Random.Range(0, SND1.Length)];
					_SND1.PlayDelayed(delaySND1);
				}
				
				if (SND2.Length > 0 && enableSND2)
				{
					_SND2.clip = SND2[Random.Range(0, SND2.Length)];
					_SND2.PlayDelayed(delaySND2);
				}
			}
		}

        public void PlayRandomHappySound(int _collectiblesNeeded)
        {
            // The check uses the streak counted before this pickup, so with 3 needed and quick
            // pickups the counter goes 1, 2, 3 on the first three calls and the sound plays on the
            // fourth.
            if (_collectiblesNeeded > 0 && _collectiblesNeeded <= _collectedCollectibles && _time - _collectibleTime <= maxTimeBetweenCollectibles && randomHappySounds.Length > 0 && _rHappySound != null)
            {
                _rHappySound.clip = randomHappySounds[Random.Range(0, randomHappySounds.Length)];
                _rHappySound.Play();
            }

            // A pickup inside the window extends the streak; a later one restarts it at 1,
            // counting itself.
            if (_time - _collectibleTime <= maxTimeBetweenCollectibles)
                _collectedCollectibles++;
            else
                _collectedCollectibles = 1;

            _collectibleTime = _time;
        }

        void Update()
        {
            _time += Time.deltaTime;
        }
    }
}
