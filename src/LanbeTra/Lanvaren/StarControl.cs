/*
 * A pickup that reacts once when something on layer 8 enters its trigger: it requests collectible
 * feedback, plays sounds, adds points through the progress manager and hides its sprite at once or
 * after a delay. Its members are virtual, so subclasses can change how it reacts and disappears.
 * Awake registers for the pause event and OnDestroy unregisters.
 */
using UnityEngine;
using System.Collections;

namespace LanbeTra.Lanvaren
{
    public class StarControl : MonoBehaviour {
        protected SpriteRenderer renderer;
        private float _time = 0;
        private bool _paused = false;
        protected bool _wasCollected = false;

        public int collectiblesNeeded;
        public float disappearingDelay = 0f;
        public int points = 1;

        public virtual void Awake() {
            LanbeTra.Lanvaren.UI.LevelManager.RegisterForPauseLevelEvent(this.OnPauseLevel);

            renderer = gameObject.GetComponent<SpriteRenderer>();
            // Sets the sorting layer in code, overriding whatever the sprite had.
            renderer.sortingLayerName = "Sprites_Front";
            this._wasCollected = false;
            // Unity still sends trigger messages to disabled components, so collection keeps
            // working.
            this.enabled = false;
        }
        
        public virtual void OnTriggerEnter2D(Collider2D c) {
            // The flag together with the disabled collider allows one collection even if several
            // colliders enter on the same step.
            if (c.gameObject.layer == 8 && !this._wasCollected) {
                this._wasCollected = true;
                StartFeedBack();
                gameObject.collider2D.enabled = false;
            }
        }
        
        public void OnPauseLevel(bool pause) {
            this._paused = pause;
        }
        
        public void OnDestroy(){
            LanbeTra.Lanvaren.UI.LevelManager.UnregisterFromPauseEvent(this.OnPauseLevel);
        }
        
        public virtual void StartFeedBack() {
            if (FeedbackManager.Instance != null) {
                FeedbackManager.Instance.MakeFeedBack(gameObject.transform.position, gameObject.transform.rotation, FeedBackType.Collectible);
            }
            
            // Both sound calls need sound on and a sound interface; the first is given
            // collectiblesNeeded.
            if (AudioManager.SoundOn && CollectibleSoundInterface.Instance != null) {
                CollectibleSoundInterface.Instance.PlayRandomHappySound(collectiblesNeeded);
            }
            if (AudioManager.SoundOn && CollectibleSoundInterface.Instance != null) {
                CollectibleSoundInterface.Instance.PlaySound();
            }
            
            UI.GameProgressManager.Collect(points, false);
            // A zero or negative delay hides the sprite at once.
            if (disappearingDelay > 0) {
                StartCoroutine(DelayDissappear());
            }
            else {
                OnDisappear();
            }
        }
        
        protected IEnumerator DelayDissappear() {
            // WaitForSeconds runs on scaled time, so the delay stretches or shrinks with the time
            // scale.
            yield return new WaitForSeconds(disappearingDelay);
            OnDisappear();
        }
        
        public virtual void OnDisappear() {
            // Only the sprite is hidden; the object stays, with its collider already off.
            renderer.enabled = false;
        }
    }
}
