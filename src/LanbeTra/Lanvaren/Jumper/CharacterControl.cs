/*
 * Drives the ball avatar as a state machine over AvatarState, advanced once per UpdateCharacter
 * call with that frame's InputContainer. Each call asks WorldPhysics about collisions at the
 * current position and velocity. GetState then picks the next state, SetMovement applies that
 * state's motion and rotation, SetCameraFocus updates the cannon camera target, and the Animator
 * parameters are set. Launches, bounces and cannon shots hand the motion to the StartJump
 * coroutine, and _stillJumping keeps SetMovement from starting another jump until it ends. A death
 * runs Die, which pauses the level and, after a delay, respawns the avatar and reloads the level.
 */
using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Jumper {
    public class CharacterControl : CharacterControlPattern {
        private const int PRECHECK_STEPS = 5; //as numbers of how many frames in advance true the program checks, rectBounds needs to be this big: rectLength * 2 * PrecheckSteps / FPS

        #region PUBLIC

        //stores the visual transform and is assigned to the world physics
        public Transform visualsTrans;
        public Transform spriteHolder;
        public Animator visualsAnimator;
        public PathAnalyser _pathAnalyser;
        public Feedback levelChangeFeedback;

        #endregion

        #region PRIVATE
        private WorldPhysics _worldPhysics;

        private PropertyCenter _propertyCenter;

        /// <summary>
        /// Each name is also the Animator parameter string that SetAnimation writes; the two
        /// ...Trigger entries fire triggers and ignore the bool argument, and the rest set bool
        /// parameters.
        /// </summary>
        private enum AnimParams {touchInput, stand, highestPoint, aboutToHitSomethingTrigger, aboutToHitSthStickyTrigger, aboutToStand, dead};

        private Transform _gameCamTrans;

        private ForceVisualization _forceVisualization;
        private BehaviourPrediction _behaviourPrediction;
        private CharacterSoundInterface _soundInterface;
        private FeedbackManager _feedbackManager;
        #endregion

        #region PROPERTY CENTER VARIABLES
        /// <summary>
        /// Copied once from PropertyCenter in Start; if no PropertyCenter exists, they keep their
        /// zero defaults, so thresholds, caps and durations all read as 0.
        /// </summary>
        private float _jumpThreshold;
        private float _bounceMultiplier; //how slow the ball gets bouncing off walls?!
        private float _jumpMultiplier;
        private float _characterMaxJumpSpeed; //multiplied by the cannon
        private float _jumpDuration; //how long to apply the force
        private float _inputToJumpDelay;
        private float _characterMaxFallSpeed;
        private float _gravityMultiplier;
        /// <summary>
        /// Latches that let each warning trigger fire once per approach: UpdateCharacter sets them
        /// with the trigger, Stand clears both, and a bounce in the Jump case clears only
        /// _aboutToHitSomething.
        /// </summary>
        private bool _aboutToHitSomething;
        private bool _aboutToHitSthSticky;
        private float _timeBeforeRespawn;
        #endregion

        #region CANNON

        private Transform _cannonTrans;
        /// <summary>
        /// Zero doubles as "no cannon camera": TouchedCannon sets it, and SetCameraFocus resets it
        /// and _togglePos to zero once the avatar moves away from _togglePos again.
        /// </summary>
        private Vector3 _cannonCamPos = Vector3.zero; //if set don't change cam but zoom (look at CameraController)
        private Vector3 _togglePos = Vector3.zero; //to get back to the player, later this should be set on cannon trigger
        /// <summary>
        /// Length of the shot force; CannonShot rotates a vector of this length by the cannon's z
        /// angle into _cannonForce.
        /// </summary>
        private float _cannonForceMagnitude;
        private Vector2 _cannonForce;

        #endregion

        #region Has to be by default
        private int _maxFramesWithoutCollision;
        /// <summary>
        /// Latest WorldPhysics collision result; UpdateCharacter and every StartJump step overwrite
        /// it.
        /// </summary>
        private WorldPhysics.InputCollisionData inputData;
        #endregion
        #region PRIVATE VARIABLES
        private Transform _avatarTrans;
        private AvatarState _state; 

        private Vector2 _tempCharacterTranslation;
        private Vector3 _tempCharacterTranslationV3;
        

        private Vector2 _surfaceHitPoint = Vector2.zero; // the point where the ball right know hits the surface -> important for rotation calculations
        private float _groundAngle; //required to detect on which angle the avatar could stand on
        private float _wallAngle; //required to detect on which angle the avatar could stand on
        private Vector2 _characterTranslation = Vector2.zero; //the force bundle given to the character
        private bool _startedSwipeInCannon;

        private Quaternion _rotDest;
        private Quaternion _rotStand;
        private int _framesBeforeAboutToHitSomething;
        private int _framesBeforeAboutToHitSthSticky;
        /// <summary>
        /// Frames left until the predicted collision; -1 means no prediction is stored, which is
        /// the one case where Fall asks BehaviourPrediction. Jump launches overwrite it, and Fall
        /// and StartJump count it down, stopping at 0.
        /// </summary>
        private int _framesUntilCollision = -1;

        /// <summary>
        /// Normal of the surface the last prediction expects to meet; Fall and Stand turn the
        /// visuals from it.
        /// </summary>
        private Vector2 _predictionSurfaceNorm;
        private Vector2 _predictionSurfaceNormSwiping;
        private bool _predictionSticky;

        private float _ang;
        private Vector3 _cross;

        //for Force Visualization: saves the position when the avatar is standing, 
        //so when the player swipes, the visualization doesnt start at a new swipe start pos
        private Vector3 _swipeInput = Vector3.zero;
        private Vector3 _firstPos = Vector3.zero;
        private Vector3 _lastPos = Vector3.zero;
        private Vector3 _visualsPos = Vector3.zero;
        private Vector2 _rotateShift;

        /// <summary>
        /// Becomes true once the release visualization in the Jump case has run for
        /// _inputToJumpDelay seconds, and no launch starts before that; _slingshotWhipingBack holds
        /// the seconds it has run so far.
        /// </summary>
        private bool _slingshotFinished;
        private float _slingshotWhipingBack;

        // for input in state stand
        private float _avatarToFocusDist = float.MaxValue;
        /// <summary>
        /// The current frame's swipe while standing; it is kept through the release so GetState and
        /// the Jump case can test it, and it is zeroed when StartJump ends.
        /// </summary>
        private Vector2 _lastSwipeInput = Vector2.zero;

        private bool _debug;

        /// <summary>
        /// True from a launch until its StartJump coroutine ends; while it is set, the Jump case
        /// starts no further jump.
        /// </summary>
        private bool _stillJumping;
        private float _duration;

        /// <summary>
        /// Set by TouchedCannon and cleared only by LeftCannon, not by the shot, so a second
        /// TouchedCannon is ignored until LeftCannon runs.
        /// </summary>
        private bool _insideCannon;

        private int _frameCounter;

        #endregion

        public Transform AvatarTrans {
            get { return _avatarTrans; }
        }

        public AvatarState State {
            get { return _state; }
        }

        public Vector2 CharacterTranslation {
            get { return _characterTranslation; }
        }

        public Vector3 CannonCamPos {
            get {
                return _cannonCamPos;
            }
        }

        public Vector2 SurfaceHitPoint {
            get {
                return _surfaceHitPoint;
            }
        }

        /// <summary>
        /// CannonShot never outlives the call that chose it, because SetMovement turns it into
        /// Jump; Dying lasts until the next UpdateCharacter call, which starts Die and moves on to
        /// Dead.
        /// </summary>
        public enum AvatarState{ Fall, Stand, Jump, InsideCannon, CannonShot, Dying, Dead}

        public bool InsideCannon {
            get {
                return _insideCannon;
            }
        }
        #region START
        // Use this for initialization
        public override void Awake() {
            // Caches the transform, then Init puts the avatar in Fall with no velocity.
            base.Awake();
            this._avatarTrans = this.transform;
            Init();
        }

        // the initialization method solely called by the awake method
        protected override void Init() {
            // Respawn calls this too; it resets only the state, velocity, stored swipe and
            // rotation targets, so the cannon, slingshot and prediction fields keep their last
            // values.
            this._state = AvatarState.Fall;
            this._characterTranslation = Vector2.zero;
            this._lastSwipeInput = Vector2.zero;
            this._rotDest = this._rotStand = Quaternion.Euler(Vector3.zero);

        }

        // Use this for initialization
        public override void Start() {
            


            //reference to the PropertyCenter
            PropertyCenter _connector = PropertyCenter.Instance as PropertyCenter;
            if (null != _connector) {
                this._debug = _connector.debug;
                this._framesBeforeAboutToHitSomething = _connector.framesBeforeHitSomething;
                this._framesBeforeAboutToHitSthSticky = _connector.framesBeforeHitSthSticky;

                this._inputToJumpDelay = _connector.inputToJumpDelay;
                this._jumpThreshold = _connector.jumpThreshold;
                this._bounceMultiplier = _connector.bounceMultiplier;

                this._jumpMultiplier = _connector.jumpMultiplier;
                this._characterMaxJumpSpeed = _connector.maxJumpSpeed;
                this._jumpDuration = _connector.jumpDuration; 

                this._characterMaxFallSpeed = _connector.characterMaxFallSpeed;
                this._gravityMultiplier = _connector.gravityMultiplier;

                this._groundAngle = _connector.groundAngle;
                this._wallAngle = _connector.wallAngle;

                this._maxFramesWithoutCollision = _connector.maxFramesWithoutCollision;

                this._timeBeforeRespawn = _connector.timeBeforeRespawn;
            }
            else if (this.debug) {
                Debug.Log("PropertyCenter Instance not found!");
            }

            //feedback instance reference
            _feedbackManager = FeedbackManager.Instance;

            _forceVisualization = ForceVisualization.Instance;
            if (_forceVisualization == null)
            {
                Debug.Log("There is no ForceVisualization");
            }

            _behaviourPrediction = BehaviourPrediction.Instance;
            if (_behaviourPrediction == null)
            {
                Debug.Log("There is no BehaviourPrediction");
            }

            _worldPhysics = WorldPhysics.Instance as WorldPhysics;
            if (this.debug && null == this._worldPhysics) {
                Debug.Log("WorldPhysics Instance not found!");
            }

            this._soundInterface = CharacterSoundInterface.Instance;
            if (this.debug && null == this._soundInterface) {
                Debug.Log("CharacterSoundInterface Instance not found!");
            }

            // Keeps this component disabled for its first second; see StartDelayTimer.
            StartCoroutine(StartDelayTimer());
        }
        #endregion
        #region UPDATES
        /// <summary>
        /// Ignored while _insideCannon is set. Otherwise it snaps the avatar onto the cannon,
        /// stores the camera and toggle targets, and seeds _avatarToFocusDist with the current
        /// distance to _togglePos. It also hides the sprite and disables the visual collider until
        /// CannonShot turns them back on.
        /// </summary>
        public void TouchedCannon(Transform _trans, float _cannonForce, Vector3 _camPos, Vector3 _togglePosCannon) {
            if (!_insideCannon) {
                this._cannonCamPos = _camPos;
                this._cannonTrans = _trans;
                this._togglePos = _togglePosCannon;
                this._avatarTrans.position = this._cannonTrans.position;
                this._avatarToFocusDist = (_togglePos - _avatarTrans.position).magnitude;
                this._cannonForceMagnitude = _cannonForce;
                this._state = AvatarState.InsideCannon;
                if (spriteHolder != null) {
                    spriteHolder.gameObject.SetActive(false);
                }

                if (visualsTrans != null) {
                    visualsTrans.collider2D.enabled = false;
                }
                this._insideCannon = true;
            }
        }

        //for gesture input tracking
        //whether the player swiped in the cannon
        public void LeftCannon() {
            this._insideCannon = false;
        }

        /// <summary>
        /// The order matters: the collision query feeds GetState, the chosen state drives
        /// SetMovement, and SetCameraFocus and the animation rules then read the moved position and
        /// the new state. Dead does nothing here, so after the Dying call the avatar stays still
        /// until Respawn.
        /// </summary>
        public override void UpdateCharacter(InputContainer input_data) {
            this._frameCounter++;
            if (_frameCounter > 1000) {
                _frameCounter = 1000;
            }

            if (this._state != AvatarState.Dead && this._state != AvatarState.Dying) {
                #region INPUTDATA AND SURFACEHITPOINT
                // Probes with last frame's velocity at the current position, before anything moves
                // this frame.
                inputData = this._worldPhysics.CheckCollisionForInput(this._characterTranslation, this._avatarTrans.position, false, false, Vector2.zero);
                //for force visualization when in cannon ball form, otherwise the line is always drawn from the player (swiping velocity)
                if (this._state != AvatarState.InsideCannon) {
                    if (this._state == AvatarState.Stand) {
                        this._lastSwipeInput = input_data.swipeInput;
                    }
                    if (inputData.surfaceHitPoint != new Vector2(0f, 0f)) { //only set if avatar hits a surface, not when he stays in air (when he dies its set to zero)
                        this._surfaceHitPoint = inputData.surfaceHitPoint;
                    }
                }
                #endregion
                #region GET STATE
                this._state = GetState(inputData, input_data);
                SetMovement(inputData, input_data);
                SetCameraFocus();
                #endregion
                #region ANIMATIONS
                // aboutToStand goes false under the same release test GetState uses for a jump,
                // with two further conditions: the release visualization is finished and no sticky
                // surface is predicted. In every other case outside the cannon it goes true.
                if ((inputData.nonStickableLayer || !input_data.swiping) && _state != AvatarState.InsideCannon && (_lastSwipeInput != Vector2.zero || Mathf.Sqrt(_characterTranslation.sqrMagnitude) > this._jumpThreshold) && !_predictionSticky && _slingshotFinished) {
                    SetAnimation(AnimParams.aboutToStand, false);
                } else {
                    if (_state != AvatarState.InsideCannon) {
                        SetAnimation(AnimParams.aboutToStand, true);
                    }
                }
                // Fires the warning once, as soon as the predicted collision is at most
                // _framesBeforeAboutToHitSomething frames away; with a setting of 3 it fires at 3,
                // 2 or 1, but not at 0 or -1.
                if (_framesUntilCollision > 0 && _framesUntilCollision <= this._framesBeforeAboutToHitSomething) {
                    if (_state == AvatarState.Fall || _state == AvatarState.Jump) {
                        if (!_aboutToHitSomething) {
                            SetAnimation(AnimParams.aboutToHitSomethingTrigger, true);
                            _aboutToHitSomething = true;
                        }
                    }
                }
                // Same rule for a predicted sticky target, with its own frame window.
                if (_framesUntilCollision > 0 && _framesUntilCollision <= this._framesBeforeAboutToHitSthSticky && _predictionSticky) {
                    if (_state == AvatarState.Fall || _state == AvatarState.Jump) {
                        if (!_aboutToHitSthSticky) {
                            SetAnimation(AnimParams.aboutToHitSthStickyTrigger, true);
                            _aboutToHitSthSticky = true;
                        }
                    }
                }
                if (_state == AvatarState.Stand) {
                    SetAnimation(AnimParams.touchInput, input_data.swiping);
                }
                #endregion
            }
            else if (_state == AvatarState.Dying){
                // Setting Dead right after starting Die keeps this branch, and so Die, from
                // running again on later calls.
                _feedbackManager.MakeFeedBack(new Vector3(transform.position.x, transform.position.y, -3), Quaternion.identity, FeedBackType.DeathZone);
                StartCoroutine(Die()); //die is started only once, for the state change happening only once
                this._state = AvatarState.Dead;
            }
        }

        /// <summary>
        /// Unity keeps a coroutine running while its component is disabled, which lets this one
        /// turn the component back on after one second of scaled time.
        /// </summary>
        private IEnumerator StartDelayTimer() {
            enabled = false;
            yield return new WaitForSeconds(1);
            enabled = true;
        }

        /// <summary>
        /// Precedence: a death hit wins over everything; inside the cannon, only jump input changes
        /// the state; outside it, sticky ground beats a jump, which beats a plain hit. If none
        /// applies, the current state is returned unchanged, so Fall and Jump persist in the air.
        /// </summary>
        private AvatarState GetState(WorldPhysics.InputCollisionData _inputData, InputContainer input_data) {
            AvatarState _stateToReturn = this._state;

            //death check
            if (_inputData.hasHitDeath) {
                _stateToReturn = AvatarState.Dying;
            } else {
                #region CANNON
                //cannonshot
                if (this._state == AvatarState.InsideCannon && input_data.jump) {
                    _stateToReturn = AvatarState.CannonShot;
                } 
                #endregion
                else if (this._state != AvatarState.InsideCannon) {
                    #region STICKY & JUMP & STAND

                    // Stand is chosen on sticky ground every frame; PlaySound is called each time,
                    // but its own flag plays the honey sound only once until the next letGo.
                    if (_inputData.stickyLayer) {
                        _stateToReturn = AvatarState.Stand;
                        _soundInterface.PlaySound(CharacterSoundInterface.AudioClips.honey);
                    } 
                    else if ((inputData.nonStickableLayer || !input_data.swiping) && (_lastSwipeInput != Vector2.zero && input_data.jump || (Mathf.Sqrt(_characterTranslation.sqrMagnitude) > this._jumpThreshold && inputData.hasHitSomething))) {
                        _stateToReturn = AvatarState.Jump;
                    } 
                    else if (_inputData.hasHitSomething) {
                        _stateToReturn = AvatarState.Stand;
                    }

                    #endregion
                } else {
                    // Only records that a swipe began inside the cannon; the state stays
                    // InsideCannon.
                    if (this._state == AvatarState.InsideCannon && input_data.swiping) {
                        _startedSwipeInCannon = true;
                    } 
                }
            }   

            return _stateToReturn;
        }

        /// <summary>
        /// Reflects the force about the surface normal only when it points into the surface (an
        /// angle over 90 degrees), then scales it. Example: force (0,-5), normal (0,1) and
        /// multiplier 0.8 give an angle of 180, a reflection to (0,5) and a result of (0,4). A
        /// force along the surface, such as (3,0), is only scaled.
        /// </summary>
        private Vector2 ReflectIfRequired(Vector2 _force, Vector2 _surfaceNorm, float _multiplier) {
            Vector3 _reflectResult;

            if (Vector3.Angle(_force, _surfaceNorm) > 90) {
                _reflectResult = Vector3.Reflect(new Vector3(_force.x, _force.y, 0f), new Vector3(_surfaceNorm.x, _surfaceNorm.y, 0f));
            } else {
                _reflectResult = new Vector3(_force.x, _force.y, 0f);
            }

            _force = new Vector2(_reflectResult.x, _reflectResult.y) * _multiplier;
            return _force;
        }

        /// <summary>
        /// Jump launches and cannon shots hand the actual motion to StartJump, while Fall moves the
        /// avatar here on every call.
        /// </summary>
        private void SetMovement(WorldPhysics.InputCollisionData _inputData, InputContainer _input_data) {
            //move the avatar according to the swiping
            Vector2 _jumpForce;
            switch (this._state) {
                case AvatarState.InsideCannon:
                    this._avatarTrans.position = this._cannonTrans.position;
                    break;
                case AvatarState.CannonShot:    //shot the avatar out of the cannon
                    this._startedSwipeInCannon = false;
                    this._characterTranslation = Vector2.zero;

                    // Rotates the straight-up vector by the cannon's local z angle: magnitude 10
                    // at 90 degrees gives (-10,0). The result is then reflected off the current
                    // surface if needed and scaled by _bounceMultiplier.
                    this._cannonForce = Quaternion.AngleAxis(_cannonTrans.localEulerAngles.z, Vector3.forward) * new Vector2(0, this._cannonForceMagnitude);
                    this._tempCharacterTranslation = ReflectIfRequired(this._cannonForce, _inputData.surface_norm, this._bounceMultiplier);
                    this._stillJumping = true;
                    visualsTrans.rotation = _cannonTrans.rotation;
                    if (spriteHolder != null) {
                        spriteHolder.gameObject.SetActive(true);
                    }

                    if (visualsTrans != null) {
                        visualsTrans.collider2D.enabled = true;
                    }

                    // Jump is set before the coroutine starts because its first collision step
                    // runs inside StartCoroutine and may set Dead, which a later assignment would
                    // overwrite.
                    _state = AvatarState.Jump;

                    StartCoroutine(StartJump(_tempCharacterTranslation, true));
                    SetAnimation(AnimParams.stand, false);
                    SetAnimation(AnimParams.touchInput, false);
                    break;

                case AvatarState.Fall:  // the ball is falling down -> get the upwards angle

                    //find out whether the character is going to hit something
                    if (_framesUntilCollision == -1) {
                        // Asks for a prediction only while none is stored (-1), passing a zero
                        // force and the Fall mode.
                        _framesUntilCollision = _behaviourPrediction.GetFramesUntilCollision(Vector2.zero, this._maxFramesWithoutCollision, out _predictionSurfaceNorm, out _predictionSticky, BehaviourPrediction.predictionMovingState.Fall);
                    } 

                    //increment speed by gravity
                    this._characterTranslation += Physics2D.gravity * Time.fixedDeltaTime * _gravityMultiplier;

                    //limit characters maximum fall speed
                    if (Mathf.Sqrt(this._characterTranslation.sqrMagnitude) > this._characterMaxFallSpeed) {
                        // Scales the whole velocity, horizontal part included, down to the cap:
                        // with _characterMaxFallSpeed 10, (6,-10) of length about 11.66 becomes
                        // about (5.1,-8.6).
                        this._characterTranslation.Normalize();
                        this._characterTranslation *= this._characterMaxFallSpeed;
                    }

                    //character rotation
                    _ang = Vector2.Angle(Vector2.up, _predictionSurfaceNorm);
                    _cross = Vector3.Cross(Vector2.up, _predictionSurfaceNorm);
                    // Vector3.Cross(up, n).z equals -n.x, so the flag marks a normal leaning
                    // right. Example: n (1,1) gives 45 degrees with the flag set, and with
                    // unmirrored visuals the XOR turns the angle into 315.
                    bool _rotationOrientation = _cross.z < 0;
                    if (_rotationOrientation ^ visualsTrans.rotation.eulerAngles.y > 90){
                        _ang = 360 - _ang;
                    }

                    // Faces the visuals by horizontal velocity: moving left mirrors them with a
                    // 180 degree y rotation, moving right keeps y at 0, and no horizontal motion
                    // targets the identity rotation.
                    this._rotDest = _characterTranslation.x != 0 ? _characterTranslation.x < 0 ? Quaternion.Euler(new Vector3(0f, 180, _ang)) : Quaternion.Euler(new Vector3(0, 0, _ang)) : _rotDest = Quaternion.Euler(Vector3.zero);
                    if (_framesUntilCollision > 0) {
                        // Spreads the remaining turn toward _rotDest over the frames left: 60
                        // degrees with 3 frames to go turns 20 this call, and the count drops to
                        // 2.
                        _ang = Quaternion.Angle(visualsTrans.rotation, _rotDest);
                        if (_ang > 180) {
                            _ang -= 180;
                        }
                        visualsTrans.Rotate(Vector3.forward, (_ang / _framesUntilCollision));
                        _framesUntilCollision--;
                    }

                    //move the character towards his gravitation
                    this._avatarTrans.Translate(_characterTranslation * Time.fixedDeltaTime);

                    //animation
                    SetAnimation(AnimParams.stand, false);
                    SetAnimation(AnimParams.touchInput, false);
                    // highestPoint switches on once the avatar starts descending.
                    if (this._characterTranslation.y < 0) {
                        SetAnimation(AnimParams.highestPoint, true);
                    }
                    break;
            
                case AvatarState.Jump:  // the ball made contact
                    //start coroutine ones
                    //the character is currently nearby a surface -> so calculate the flow characteristics
                    //the angle the character has with the surface

                    if (!_stillJumping && _slingshotFinished) {
                        // Launches from the stored swipe. Example: swipe (0,6), _jumpMultiplier 2
                        // and threshold 5 give length 12, which passes; against a floor normal
                        // (0,1) it is not reflected, becomes (0,12), and StartJump then caps it at
                        // _characterMaxJumpSpeed times 2.
                        if (Mathf.Sqrt((_lastSwipeInput * _jumpMultiplier).sqrMagnitude) > _jumpThreshold) {
                            _forceVisualization.UpdateForceVisualization(_input_data, true);
                            _tempCharacterTranslation = ReflectIfRequired(this._lastSwipeInput, _inputData.surface_norm, this._jumpMultiplier);
                            _framesUntilCollision = _behaviourPrediction.GetFramesUntilCollision(_tempCharacterTranslation,
                                                        _maxFramesWithoutCollision,
                                                        out _predictionSurfaceNormSwiping,
                                                        out _predictionSticky,
                                                        BehaviourPrediction.predictionMovingState.Jump);
                            // Fall and Stand read _predictionSurfaceNorm, so the swipe prediction
                            // is copied there.
                            this._predictionSurfaceNorm = this._predictionSurfaceNormSwiping;
                            StartCoroutine (StartJump(_tempCharacterTranslation, false));
                            _stillJumping = true;
                        } else if (Mathf.Sqrt(_characterTranslation.sqrMagnitude) > _jumpThreshold) {
                            // Otherwise the avatar bounces with its current velocity scaled by
                            // _bounceMultiplier; the hit warning is cleared so it can fire again
                            // on the way to the next surface.
                            this._aboutToHitSomething = false;
                            _tempCharacterTranslation = ReflectIfRequired(this._characterTranslation, _inputData.surface_norm, this._bounceMultiplier);
                            _framesUntilCollision = _behaviourPrediction.GetFramesUntilCollision(_tempCharacterTranslation,
                                                        _maxFramesWithoutCollision,
                                                        out _predictionSurfaceNorm,
                                                        out _predictionSticky,
                                                        BehaviourPrediction.predictionMovingState.Jump);
                            StartCoroutine (StartJump(_tempCharacterTranslation, false));
                            _soundInterface.PlaySound(CharacterSoundInterface.AudioClips.bounceOff);
                            _stillJumping = true;
                        } else if (!_stillJumping){
                            this._state = AvatarState.Fall;
                        }
                    }

                    //if the slingshot swiping force visualization isn't complete, play the force visualization    
                    if (_forceVisualization != null && !_slingshotFinished) {
                        //when the ball is second time attached, the player can swipe around instead of just letting go, which doesnt change the visuals
                        //as the ball is back in cannonform, the ball doesnt move
                        //therefore the visual values are being saved at the time the ball is available
                        //and force visualization returns after X time

                        if (_slingshotWhipingBack < _inputToJumpDelay) {                  
                            _jumpForce = (_swipeInput.normalized * ((this._inputToJumpDelay - _slingshotWhipingBack) / this._inputToJumpDelay));
                            _input_data.firstPos = _firstPos;
                            // Pulls the end of the drawn line back toward _firstPos linearly: with
                            // _inputToJumpDelay 0.3 and 0.15 s elapsed, the factor (0.3-0.15)/0.3
                            // is 0.5, so lastPos sits halfway.
                            _input_data.lastPos = _firstPos + (_lastPos - _firstPos).normalized * (_lastPos - _firstPos).magnitude * ((this._inputToJumpDelay - _slingshotWhipingBack) / this._inputToJumpDelay);

                            _soundInterface.PlaySound(CharacterSoundInterface.AudioClips.letGo);
                            // Adds one fixedDeltaTime per call: with a delay of 0.3 and a step of
                            // 0.02, about 15 calls pass before the else branch marks the release
                            // finished, and the launch at the top of this case can start on the
                            // next call.
                            this._slingshotWhipingBack += Time.fixedDeltaTime;
                        } else {
                            _input_data.firstPos = new Vector3(0f, 0f, 0f);
                            _input_data.lastPos = new Vector3(0f, 0f, 0f);
                            _slingshotFinished = true;

                            SetAnimation(AnimParams.stand, false);
                            SetAnimation(AnimParams.touchInput, false);
                            SetAnimation(AnimParams.highestPoint, false);
                        }
                    }
                    
                    break;
                
                case AvatarState.Stand: // the ball is still on the ground
                    // Standing resets the velocity, the release visualization and both warning
                    // latches, so the next launch replays the release and the warnings.
                    this._characterTranslation = Vector2.zero;
                    this._slingshotFinished = false;
                    this._slingshotWhipingBack = 0;
                    this._aboutToHitSomething = false;
                    this._aboutToHitSthSticky = false;

                    //character rotation
                    _ang = Vector2.Angle(Vector2.up, _predictionSurfaceNorm);
                    _cross = Vector3.Cross(Vector2.up, _predictionSurfaceNorm);
                    bool _standRotationOrientation = _cross.z < 0;
                    if (_standRotationOrientation ^ visualsTrans.rotation.eulerAngles.y > 90){
                        _ang = 360 - _ang;
                    }
                    // While the finger is down, the force line is drawn and the shrink sound is
                    // requested; CharacterSoundInterface plays shrink only once per compression.
                    if (_forceVisualization != null && _input_data.swiping) {
                        _forceVisualization.UpdateForceVisualization(_input_data, false);
                        _soundInterface.PlaySound(CharacterSoundInterface.AudioClips.shrink);
                    }

                    // Keeps the current y rotation (mirrored or not) and sets z to the angle taken
                    // from the stored surface normal.
                    this._rotDest = Quaternion.Euler(new Vector3(0f, visualsTrans.rotation.eulerAngles.y, _ang));

                    visualsTrans.rotation = _rotDest;

                    SetAnimation(AnimParams.stand, true);
                    SetAnimation(AnimParams.highestPoint, false);
                    break;
            }
        }

        /// <summary>
        /// While a cannon camera is active, _avatarToFocusDist tracks the closest the avatar has
        /// come to _togglePos, and once the avatar is farther away than that minimum, both targets
        /// are cleared. Example: distances 5, 3, 2 and then 2.5 clear them on the 2.5 call. Inside
        /// the cannon the distance equals the seeded value, so nothing is cleared.
        /// </summary>
        private void SetCameraFocus() {
            if (this._cannonCamPos != Vector3.zero && this._togglePos != Vector3.zero) {
                if (this._avatarToFocusDist > (this._togglePos - this._avatarTrans.position).magnitude) {
                    this._avatarToFocusDist = (this._togglePos - this._avatarTrans.position).magnitude;
                } 
            } 

            if (this._cannonCamPos != Vector3.zero) {
                if(this._avatarToFocusDist < (this._togglePos - this._avatarTrans.position).magnitude) {
                    this._cannonCamPos = Vector3.zero;
                    this._togglePos = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Moves the avatar for _jumpDuration seconds, one step per rendered frame, checking
        /// collisions before each step; _shot skips the speed cap so cannon shots keep their full
        /// force.
        /// </summary>
        private IEnumerator StartJump(Vector2 _force, bool _shot) {
            this._characterTranslation = _force;  

            this._duration = this._jumpDuration;

            // Example: _characterMaxJumpSpeed 10 and _jumpMultiplier 2 give a cap of 20, so a
            // force (30,40) of length 50 becomes (12,16).
            if (!_shot && Mathf.Sqrt(_characterTranslation.sqrMagnitude) > (this._characterMaxJumpSpeed) * this._jumpMultiplier) {
                this._characterTranslation.Normalize();
                this._characterTranslation *= (this._characterMaxJumpSpeed) * this._jumpMultiplier;
            }

            // This is a do-while, so a zero or negative _jumpDuration still makes one full step.
            do {
                this.inputData = this._worldPhysics.CheckCollisionForInput(_characterTranslation, this._avatarTrans.position, false, false, Vector2.zero);

                if (this.inputData.hasHitDeath) {
                    _duration = 0;
                    this._feedbackManager.MakeFeedBack(new Vector3(transform.position.x, transform.position.y, -3f), Quaternion.identity, FeedBackType.DeathZone);
                    // _duration is set to 0 and the state to Dead, as UpdateCharacter does, so the
                    // loop ends after the yield instead of moving on through the death zone.
                    StartCoroutine(Die());
                    this._state = AvatarState.Dead;
                } else if (inputData.hasHitSomething) {
                    // Reflects the current, capped force with a multiplier of 1, so a wall hit
                    // mid-jump keeps its speed.
                    _characterTranslation = ReflectIfRequired(_characterTranslation, this.inputData.surface_norm, 1f);
                }

                // Waits one rendered frame per step, while each step moves by fixedDeltaTime, so
                // the jump distance is fixed but its real-time length follows the frame rate.
                yield return new WaitForEndOfFrame();

                // A death (found here or by UpdateCharacter), a cannon's catch or a stand ends the
                // jump where the ball is.
                if (_state != AvatarState.Jump) {
                    break;
                }

                // Turns the visuals along the velocity, using the same angle and mirror rule as
                // the Fall case.
                _ang = Vector2.Angle(Vector2.up, _characterTranslation);
                _cross = Vector3.Cross(Vector2.up, _characterTranslation);
                bool _rotationOrientation = _cross.z < 0;
                if (_rotationOrientation ^ visualsTrans.rotation.eulerAngles.y > 90) {
                    _ang = 360 - _ang;
                }

                visualsTrans.rotation = _characterTranslation.x < 0 ? Quaternion.Euler(new Vector3(0f, 180, _ang)) : Quaternion.Euler(new Vector3(0, 0, _ang));

                // The last step uses only the time left. Example: _jumpDuration 0.05 and a step of
                // 0.02 give steps of 0.02, 0.02 and 0.01, covering velocity times 0.05. Translate
                // without a Space argument moves along _avatarTrans's local axes.
                if (_duration < Time.fixedDeltaTime && _duration > 0) {
                    this._avatarTrans.Translate((_characterTranslation * _duration));
                } else {
                    this._avatarTrans.Translate(_characterTranslation * Time.fixedDeltaTime);
                    
                    
                }

                _duration -= Time.fixedDeltaTime;
                if (_framesUntilCollision > 0) {
                    _framesUntilCollision--;
                }

            } while (_duration > 0);
            // Clears the stored swipe so GetState cannot relaunch from it, hands over to Fall
            // unless another state took over, and frees the Jump case to launch again.
            this._lastSwipeInput = new Vector2(0f, 0f);
            if (_state == AvatarState.Jump) {
                _state = AvatarState.Fall;
            }
            _stillJumping = false;
        }
        #endregion
        #region DEATH
        /// <summary>
        /// Sets the dead animation, pauses the level, shows the dead HUD after half a second, then
        /// starts the respawn countdown.
        /// </summary>
        public override IEnumerator Die() {
            SetAnimation(AnimParams.dead, true);
            LevelManager.PauseLevel(true);
            yield return new WaitForSeconds(0.5f);
            MenuSlideHud.StartDeadHudAnim();
            StartCoroutine(RespawnTimer());
        }

        private IEnumerator RespawnTimer() {
            yield return new WaitForSeconds(_timeBeforeRespawn);
            Respawn();
        }

        /// <summary>
        /// Moves the avatar to the current spawn point when RespawnManager returns one, otherwise
        /// leaves it where it is; Init then sets Fall so UpdateCharacter acts again, and the level
        /// is reloaded.
        /// </summary>
        private void Respawn() {
            Transform _respawnPosition = RespawnManager.GetCurrentSpawnPoint();
            if (null != _respawnPosition) {
                _avatarTrans.rotation = _respawnPosition.rotation;
                _avatarTrans.position = _respawnPosition.position;
            }            
            Init();

            // alert the level manager the reload the current level
            LevelManager.ReloadCurrentLevel();


        }
        #endregion
        #region ANIMATION
        /// <summary>
        /// Writes the matching Animator parameter only while the animator's GameObject is active in
        /// the hierarchy; otherwise the call is dropped.
        /// </summary>
        private void SetAnimation(AnimParams _anim, bool _setAnim = true) {
            if (visualsAnimator.gameObject.activeInHierarchy) {
                switch (_anim) {
                    case AnimParams.aboutToHitSomethingTrigger:
                        visualsAnimator.SetTrigger("aboutToHitSomethingTrigger");
                        break;
                    case AnimParams.aboutToHitSthStickyTrigger:
                        visualsAnimator.SetTrigger("aboutToHitSthStickyTrigger");
                        break;
                    case AnimParams.aboutToStand:
                        visualsAnimator.SetBool("aboutToStand", _setAnim);
                        break;
                    case AnimParams.dead:
                        visualsAnimator.SetBool("dead", _setAnim);
                        break;
                    case AnimParams.highestPoint:
                        visualsAnimator.SetBool("highestPoint", _setAnim);
                        break;
                    case AnimParams.stand:
                        visualsAnimator.SetBool("stand", _setAnim);
                        break;
                    case AnimParams.touchInput:
                        visualsAnimator.SetBool("touchInput", _setAnim);
                        break;
                    default:
                        break;
                }
        }
        }
        #endregion
    }
}
