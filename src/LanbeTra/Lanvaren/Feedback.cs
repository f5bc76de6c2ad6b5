/*
 * Plays a reusable effect (child particle systems and optional audio) at a given spot and hides it
 * once its lifetime has been counted. GiveFeedback places, activates and enables the object;
 * Update counts time only while _instantStop is set, and when time plus delay reaches the
 * lifetime, StopFeedback clears the particles and deactivates the object. That resets
 * GivingFeedback, which FeedbackManager checks before reusing the instance. The pause event
 * toggles the component, freezing the count while paused.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren
{
    public class Feedback : MonoBehaviour {
        public bool manageLifeTime = true;
        /// <summary>
        /// Read only when manageLifeTime is false; otherwise the lifetime is the longest duration
        /// among the child particle systems.
        /// </summary>
        public float feedbackLifeTime = 0f;
        /// <summary>
        /// When set, the countdown starts at GiveFeedback; when clear, it waits for EndFeedback.
        /// </summary>
        public bool instantStop = false;
        public float delay = 0f;
        
        private Transform _characterTrans;
        private ParticleSystem[] _particleSystems;
        private SpriteRenderer _spriteRenderer;
        public float fps = 60;
        private bool _givingFeedback = false;
        private float _time = 0f;
        public bool animBackwards = true;
        private float _frameScaleRatio = 1f;
        private float _feedbackLifeTime;
        private bool _instantStop = false;
        
        int index = 0;
        
        public bool GivingFeedback{ get{ return _givingFeedback; } }
        
        void Awake () {
            this.enabled = false;
            
            // true includes inactive children, so particle systems on disabled objects are cleared
            // too.
            _particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
            
            // Children lasting 1.5 and 2 seconds give a lifetime of 2; with no particle systems it
            // stays 0, so a started countdown stops on the first frame.
            if(manageLifeTime){
                for(int i = 0; i < _particleSystems.Length; i++){
                    if(_feedbackLifeTime < _particleSystems[i].particleSystem.duration){
                    _feedbackLifeTime = _particleSystems[i].particleSystem.duration;
                    }
                }
            }else{
                _feedbackLifeTime = feedbackLifeTime;
            }

            _instantStop = instantStop;

            LanbeTra.Lanvaren.UI.LevelManager.RegisterForPauseLevelEvent(this.OnPauseLevel);
        }

        void Start() {
            // Start moves the character to z 0 and this effect to z -10 at the character's
            // position, unless GiveFeedback has already placed the effect.
            _characterTrans = CharacterControlPattern.Instance.transform;
            if(_givingFeedback){
                return;
            }
            _characterTrans.position = new Vector3(_characterTrans.position.x, _characterTrans.position.y, 0);
            this.transform.position = new Vector3(_characterTrans.position.x, _characterTrans.position.y, -10);
        }

        public void GiveFeedback(Vector3 _position, Quaternion _rotation){
            this.enabled = true;
            
            // Reset on each use so a reused instance starts fresh; the stop flag goes back to the
            // inspector value because EndFeedback may have forced it.
            _time = 0f;
            _instantStop = instantStop;
            
            _givingFeedback = true;
            gameObject.transform.position = _position;
            gameObject.transform.rotation = _rotation;

            // Needed on reuse, as StopFeedback deactivated the object.
            gameObject.SetActive(true);

            if(gameObject.audio != null) {
                // Sound state is checked on each use, so muting follows the current setting.
                gameObject.audio.mute = AudioManager.SoundOn ? false : true;
            }
        }

        public void OnPauseLevel(bool pause) {
            this.enabled = !pause;
        }
        
        public void OnDestroy(){
            LanbeTra.Lanvaren.UI.LevelManager.UnregisterFromPauseEvent(this.OnPauseLevel);
        }
        
        public void EndFeedback(){
            _instantStop = true;
        }
        
        void StopFeedback(){
            for(int i = 0; i < _particleSystems.Length; i++){
                _particleSystems[i].particleSystem.Clear(true);
            }
            
            gameObject.SetActive(false);
            _givingFeedback = false;
        }
        
        void Update () {
            if(_instantStop){
                _time += Time.deltaTime;
            }
            // With lifetime 2 and delay 0.5 the effect stops after 1.5 counted seconds; delay
            // shortens the run.
            if(_time + delay >= _feedbackLifeTime && _instantStop){
                if(!instantStop){
                    _instantStop = false;
                }
                StopFeedback();
            }
        }
    }
}
