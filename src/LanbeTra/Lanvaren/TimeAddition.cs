/*
 * A pickup that adds additionalTime to the shared TimeCounter when something on layer 8 enters,
 * plays its sound, requests clock feedback and hides its sprite after disappearingDelay seconds of
 * unpaused time. The disabled collider is both the one-time guard and the signal that starts
 * Update's count.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren {
	public class TimeAddition : MonoBehaviour {
		public float additionalTime;
		public AudioSource addTimeSound;
		public CircleCollider2D addTImeCollider;
		public SpriteRenderer addTimeSprite;
		public float disappearingDelay = 0f;
		
		private TimeCounter _timeCounter;
		private float _time = 0;
		private bool _paused = false;
		
		void Awake() {
			LanbeTra.Lanvaren.UI.LevelManager.RegisterForPauseLevelEvent(this.OnPauseLevel);
		}
		
		void Start() {
			_timeCounter = TimeCounter.Instance;
		}

		void OnTriggerEnter2D(Collider2D c) {
			if(c.gameObject.layer == 8) {
				// The counter is fetched in Start, so a trigger before Start has run would find it
				// null.
				this._timeCounter.SetTimeCounter(this.additionalTime);
				if (AudioManager.SoundOn) {
					this.addTimeSound.Play();
				}
				this.addTImeCollider.enabled = false;
				if(FeedbackManager.Instance != null){
					FeedbackManager.Instance.MakeFeedBack(gameObject.transform.position, gameObject.transform.rotation, FeedBackType.Clock);
				}
			}
		}
		
		public void OnPauseLevel(bool pause) {
			this._paused = pause;
		}
		
		public void OnDestroy(){
			LanbeTra.Lanvaren.UI.LevelManager.UnregisterFromPauseEvent(this.OnPauseLevel);
		}

		void Update() {
			// Counts only while unpaused; with a 0.5 delay at 0.02 per frame the sprite goes about
			// 26 frames after pickup.
			if(!addTImeCollider.enabled && !_paused) {
				if(_time >= disappearingDelay) {
					addTimeSprite.enabled = false;
				}
				else {
					_time += Time.deltaTime;
				}
			}
		}
	}
}
