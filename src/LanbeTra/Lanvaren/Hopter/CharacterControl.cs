/*
 * Drives the avatar's movement each frame from left/right input, surface contacts and wind, and
 * handles death and respawn. Start copies tuning values from the PropertyCenter instance, most of
 * them scaled by globalForceScale, finds WorldPhysics and the sound and feedback singletons,
 * registers for pause events and runs a one-second start delay. UpdateCharacter is called from
 * outside and acts only while the avatar is Alive. It first picks a vertical and a horizontal
 * state from the WorldPhysics collision data, then accumulates accelerations, integrates and
 * clamps velocities, moves the transform and snaps it to the floor. Trigger callbacks feed wind
 * into the velocities and start Die, which pauses the level and reloads it after a delay.
 */
using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Hopter {
    public class CharacterControl : CharacterControlPattern {

        public enum AvatarLifeState {
            DyingGround,
            DyingAir,
            Dead,
            Spawning,
            Alive
        }

        public enum AvatarVState {
            Fall,
            Rise,
            Landed,
            StartOff,
            BounceDown,
            BounceUp
        }

        public enum AvatarHState {
            Center,
            Left,
            Right,
            BounceRight,
            BounceLeft,
            SlideRight,
            SlideLeft
        }
        
        /// <summary>
        /// Besides scaling blossom spin, this value of 10 is also the surface angle beyond which a
        /// landed avatar with no input starts sliding.
        /// </summary>
        private const float FLOWER_ROT_VELO    = 10.0f;
        /// <summary>
        /// Pitch of the blossom loop per unit of spin: a spin amount of 20 gives pitch 1.
        /// </summary>
        private const float FLOWER_AUDIO_PITCH = 0.05f;
        /// <summary>
        /// Wait between death and the dead HUD animation; the level reload then waits
        /// _timeBeforeRespawn more.
        /// </summary>
        private const float RESPAWN_DELAY_TIME = .5f;

        public Transform _visuals_trans;
        public Animator _visuals_animator;
        
        public Transform flowerBlossom_trans;
        public AudioSource flowerBlossom_sound;
        public MeshRenderer flowerBlossomLeaf_renderers;

        /// <summary>
        /// Only Alive lets UpdateCharacter run its body, so after Die switches to Dead the avatar
        /// stops moving.
        /// </summary>
        public AvatarLifeState _lifeState = AvatarLifeState.Alive;
        public AvatarVState _vState = AvatarVState.Landed;
            
        private WorldPhysics _worldPhysics_ctrl;
        private Transform _avatar_trans;
        public PathAnalyser _pathAnalyser;
        public AvatarHState _hState;
        private CharacterSoundInterface _soundInterface;
        private FeedbackManager _feedbackManager;

        private float _lift_y_accel_pulse_max;
        private float _lift_y_accel_falloff;
        private float _lift_y_accel_max;
        private float _thrust_x_accel_pulse_max;
        private float _thrust_x_accel_falloff;
        private float _thrust_x_accel_max;
        private float _ground_x_accel_friction;
        private float _ground_x_accel_max;
        private float _liftReverse_y_factor;
        private float _thrustReverse_x_factor;
        private float _fall_y_velo_min;
        private float _lift_y_velo_max;
        private float _thrust_x_velo_max;
        private float _frictionFloorGlueThresh_x_velo;
        private float _wind_velo_max;
        private float _wind_velo_falloff;
        private float _bounceFloorThresh_y_velo;
        private float _bounceUp_y_velo;
        private float _bounceDown_y_velo;
        private float _bounceBack_x_velo;
        private float _timeBeforeRespawn;
        /// <summary>
        /// Latched true once left or right is pressed while grounded, and it keeps the StartOff
        /// state until floor contact ends, even after the input is released.
        /// </summary>
        private bool _startingOffTheGround;
        private float _y_velo;
        private float _x_velo;
        private float _y_accel;
        private float _x_accel;
        /// <summary>
        /// Spin amount for the blossom: it is set from the lift acceleration while lift is applied,
        /// and each frame it shrinks by the fraction deltaTime of itself.
        /// </summary>
        private float _flower_rot_accel;
        private float _lift_y_accel_pulse;
        private float _thrust_x_accel_pulse;
        /// <summary>
        /// Set to _wind_velo_max on entering a wind current and bled off after leaving it; while it
        /// is above _lift_y_velo_max it replaces the normal velocity limits on both axes.
        /// </summary>
        private float _currentWindVelocity;
        /// <summary>
        /// Non-null while inside a wind current; OnTriggerExit2D clears it so the wind velocity can
        /// decay.
        /// </summary>
        private WindCurrentControl _wind_ctrl;

        public Transform AvatarTrans { get{ return this._avatar_trans;} }
        public AvatarLifeState StateLife { get { return this._lifeState; } }
        public AvatarVState StateV { get { return this._vState; } }
        public AvatarHState StateH { get { return this._hState; } }
        public float VelocityY { get { return this._y_velo; } }
        public float VelocityX { get { return this._x_velo; } }

        public override void Awake () {

            base.Awake();
            if (debug) {
                Debug.Log("OVERRIDE CharacterControlPattern Awake() called!");
            }
            _avatar_trans = base.transform;
            // Init runs here before Start has loaded the tuning values, so the pulses it copies
            // from their maxima are still 0 at this point.
            Init();
        }

        public override void Start () {
            
            if (debug) {
                Debug.Log("OVERRIDE CharacterControlPattern Start() called!");
            }
            PropertyCenter _props = PropertyCenterPattern.Instance as PropertyCenter;
            if (null != _props) {
                _lift_y_accel_pulse_max     = _props.inputAccelerationYLiftPulse    * _props.globalForceScale;
                _lift_y_accel_falloff       = _props.accelerationYLiftFalloff       * _props.globalForceScale;
                _lift_y_accel_max           = _props.accelerationYLiftMax           * _props.globalForceScale;
                // Assigned again because Init ran in Awake before this maximum was known.
                _lift_y_accel_pulse         = _lift_y_accel_pulse_max;

                _thrust_x_accel_pulse_max   = _props.inputAccelerationXThrustPulse  * _props.globalForceScale;
                _thrust_x_accel_falloff     = _props.accelerationXThrustFalloff     * _props.globalForceScale;
                _thrust_x_accel_max         = _props.accelerationXThrustMax         * _props.globalForceScale;
                _thrust_x_accel_pulse       = _thrust_x_accel_pulse_max;
                    
                _ground_x_accel_friction    = _props.accelerationXGroundFriction    * _props.globalForceScale;
                _ground_x_accel_max         = _props.accelerationXGroundSlideMax    * _props.globalForceScale;
                
                _liftReverse_y_factor       = _props.reverseYLiftMultiplier;
                _thrustReverse_x_factor     = _props.reverseXThrustMultiplier;

                _fall_y_velo_min            = _props.velocityFallYMin               * _props.globalForceScale;
                _lift_y_velo_max            = _props.velocityLiftYMax               * _props.globalForceScale;
                _thrust_x_velo_max          = _props.velocityThrustXMax             * _props.globalForceScale;
                
                _wind_velo_max              = _props.velocityWindMax                * _props.globalForceScale;
                _wind_velo_falloff          = _props.velocityWindFalloff            * _props.globalForceScale;

                _bounceFloorThresh_y_velo   = _props.velocityThresholdBounceYFloor      * _props.globalForceScale;
                _bounceUp_y_velo            = _props.velocityBounceYFloor               * _props.globalForceScale;
                _bounceDown_y_velo          = _props.velocityBounceYCeiling             * _props.globalForceScale;
                _bounceBack_x_velo          = _props.velocityBounceXWall                * _props.globalForceScale;
                _timeBeforeRespawn          = _props.timeBeforeRespawn;

                // Unlike the velocity values above, this threshold is not multiplied by
                // globalForceScale.
                _frictionFloorGlueThresh_x_velo     = _props.velocityThresholdFrictionXGroundGlue;

            } else {
                if (debug) Debug.Log("PropertyCenter Instance not found!");    
            }
            
            _worldPhysics_ctrl = WorldPhysicsPattern.Instance as WorldPhysics;
            if (debug && null == _worldPhysics_ctrl) {
                Debug.Log("WorldPhysics Instance not found!");    
            }

            // The blossom loop starts muted and stays muted until OnPauseLevel receives false.
            this.flowerBlossom_sound.mute = true;

            this._soundInterface = CharacterSoundInterface.Instance;
            this._feedbackManager = FeedbackManager.Instance;

            LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);

            // Disabling a MonoBehaviour does not stop its coroutines, so this timer still
            // re-enables the component.
            StartCoroutine(StartDelayTimer());

        }

        IEnumerator StartDelayTimer () {

            // Disables the component for one second after Start, then re-enables it and starts the
            // blossom loop if sound is on.
            this.enabled = false;
            yield return new WaitForSeconds(1.0f);
            this.enabled = true;
            if (this.flowerBlossom_sound != null && AudioManager.SoundOn) {
                this.flowerBlossom_sound.Play();
            }
        }

        protected override void Init () {
            
            if (debug) {
                Debug.Log("OVERRIDE CharacterControlPattern Init() called!");
            }

            _lifeState = AvatarLifeState.Alive;
            _vState = AvatarVState.Landed;
            _hState = AvatarHState.Center;
            _y_velo = 0;
            _x_velo = 0;
            _y_accel = 0;
            _x_accel = 0;
            _lift_y_accel_pulse = _lift_y_accel_pulse_max;
            _thrust_x_accel_pulse = _thrust_x_accel_pulse_max;
            _flower_rot_accel = 0;
            _currentWindVelocity = 0;
            _wind_ctrl = null;
        }

        /// <summary>
        /// Only sets the Die animator flag; _lifeState is left unchanged.
        /// </summary>
        public override void PrepareSceneRestart () {

            StartAnimDying();
        }

        public void OnPauseLevel (bool pause)
        {
            this.flowerBlossom_sound.mute = pause;
        }

        public void OnDestroy ()
        {
            // Removing the handler keeps LevelManager from calling into this component after it is
            // destroyed.
            LevelManager.UnregisterFromPauseEvent(OnPauseLevel);
        }

        IEnumerator RespawnTimer () {

            // Started from Die, so the reload happens RESPAWN_DELAY_TIME plus _timeBeforeRespawn
            // after death; for example 0.5 + 1.5 = 2 seconds.
            yield return new WaitForSeconds(_timeBeforeRespawn);
            Respawn();
        }


        private void Respawn () {
            LevelManager.ReloadCurrentLevel();
        }

        private void SetAnimVerticalSpeed (float speed) {
            _visuals_animator.SetFloat("speed_V", speed);
        }

        private void SetAnimHorizontalSpeed (float speed) {
            _visuals_animator.SetFloat("speed_H", speed);
        }

        private void SetAnimHorizontalBounce (AvatarHState direction) {

            switch (direction) {
                case AvatarHState.BounceLeft   : _visuals_animator.SetTrigger("bounceLeft"); break;
                case AvatarHState.BounceRight  : _visuals_animator.SetTrigger("bounceRight"); break;
            }


        }

        private void SetAnimVerticalBounce (AvatarVState direction) {

            switch (direction) {
                case AvatarVState.BounceUp   : _visuals_animator.SetTrigger("bounceUp"); break;
                case AvatarVState.BounceDown : _visuals_animator.SetTrigger("bounceDown"); break;
            }
        }

        private void StartAnimDying () {

            _visuals_animator.SetBool("Die",true);
        }

        private void ResetAnimToIdle () {

            // Clears animator speeds and flags, and if the visuals are mirrored (negative x scale)
            // flips them back.
            _visuals_animator.SetFloat("speed_H",0);
            _visuals_animator.SetFloat("speed_V",0);
            _visuals_animator.SetBool("isGrounded",false);
            _visuals_animator.SetBool("isDead",false);
            _visuals_animator.SetBool("isDying",false);

            if (_visuals_trans.localScale.x < 0) {
                FlipAnimSprite();
            }
        }

        private void FlipAnimSprite () {

            // Mirrors the visuals by negating the x scale; applying it twice restores the
            // original.
            Vector3 _flip_scale = _visuals_trans.localScale;
            _flip_scale.x = _flip_scale.x*-1;
            _visuals_trans.localScale = _flip_scale;
        }

        private void OnTriggerEnter2D (Collider2D c) {

            int _collLayer = c.gameObject.layer;
            // Layers are matched by number: 18 for leaves, 19 for wind currents, 23 for guide
            // rails and 13 for the dead zone.
            if (_collLayer == 18) {
                //collision with FlowerLeaf
                FlowerLeafControl _leaf_ctrl = c.gameObject.GetComponent<FlowerLeafControl>();
                if (_leaf_ctrl != null) {
                    _leaf_ctrl.Deactivate();
                }
            } else if (_collLayer == 19) {
                //collision with WindCurrent
                AddWindForce(c);
            } else if (_collLayer == 23) {
                //guideRail, do nothing
            } else if(_collLayer == 13 && _lifeState == AvatarLifeState.Alive) {
                //dead Zone
                _feedbackManager.MakeFeedBack(new Vector3(this.transform.position.x, this.transform.position.y, -3.0f), Quaternion.identity, FeedBackType.DeathZone);
                // Death-zone contact shows feedback at the avatar's x and y with z -3, then starts
                // the death sequence.
                StartCoroutine(Die());
            }
        }

        private void OnTriggerStay2D (Collider2D c) {

            int _collLayer = c.gameObject.layer;
            // Wind keeps pushing on every physics step that the avatar stays inside the current.
            if (_collLayer == 19) {
                //collision with WindCurrent
                AddWindForce(c);
            }
        }

        private void OnTriggerExit2D (Collider2D c) {

            int _collLayer = c.gameObject.layer;
            if (_collLayer == 19) {
                //exit wind current
                if (null != _wind_ctrl) {
                    // Dropping the reference lets UpdateCharacter start bleeding off
                    // _currentWindVelocity.
                    _wind_ctrl = null;
                }
            }
        }

        public override void UpdateCharacter (InputContainer input_data) {
            
            if (_lifeState == AvatarLifeState.Alive) {

                //gradually bleed off wind current
                if (null == _wind_ctrl && _currentWindVelocity > 0) {

                    // Linear decay: with wind max 30, falloff 10 and lift max 10, the wide wind
                    // limits below stay in force for about two seconds after leaving the current.
                    _currentWindVelocity -= _wind_velo_falloff * Time.deltaTime;
                    if (_currentWindVelocity < 0) {
                        _currentWindVelocity = 0;
                    }

                }

                // This frame's collision data drives both state choices below.
                WorldPhysics.SurfaceCollisionData _surfaceData = _worldPhysics_ctrl.GetSurfaceCollisionData();
                
                bool _groundedMemory    = _surfaceData.hasHitFloor;

                //if it is ground retrieve state data
                if (!_groundedMemory) {
                    //shut down off the ground machine when not on ground
                    _startingOffTheGround = false;
                }
                if (_groundedMemory) {

                   
                    // A vertical speed below the bounce threshold on floor contact bounces the
                    // avatar up, and its vertical speed is raised to at least _bounceUp_y_velo.
                    if (_y_velo < _bounceFloorThresh_y_velo) {

                        this._vState = AvatarVState.BounceUp;
                        
                        SetAnimVerticalBounce(AvatarVState.BounceUp);

                        //play sound
                        _soundInterface.PlaySound(HopterSoundType.bounce);

                        if (_y_velo < _bounceUp_y_velo) {
                            _y_velo = _bounceUp_y_velo;
                        }

                    } else if (_startingOffTheGround || input_data.left || input_data.right) {

                        // StartOff is chosen while grounded with input, or while the latch is
                        // still set; the latch clears only on a frame without floor contact.
                        this._vState = AvatarVState.StartOff;
                        this._startingOffTheGround = true;
                    
                    } else {
                            
                        this._vState = AvatarVState.Landed;
                        
                    }

                    // Whichever branch ran, a grounded avatar keeps no negative vertical velocity.
                    if (_y_velo < 0) {
                        _y_velo = 0;
                    }


                } else if (_surfaceData.hasHitCeiling || _surfaceData.hasHitSpike045 || _surfaceData.hasHitSpike315) {

                    // The ceiling and the 045/315 spikes push the avatar down: vertical speed is
                    // capped at _bounceDown_y_velo.
                    this._vState = AvatarVState.BounceDown;
                    SetAnimVerticalBounce(AvatarVState.BounceDown);
                        
                    _soundInterface.PlaySound(HopterSoundType.bounce);

                    if (_y_velo > _bounceDown_y_velo) {
                        _y_velo = _bounceDown_y_velo;
                    }

                } else if (_y_velo < 0) {
                    
                    // When airborne without contact, the sign of the y velocity alone picks Fall
                    // or Rise, and zero counts as Rise.
                    this._vState = AvatarVState.Fall;

                } else {

                    this._vState = AvatarVState.Rise;
                    
                }

                // Left-side contacts are the left wall and the 225/315 spikes; while sliding right
                // they count only if the surface angle exceeds 60. When a contact matches but the
                // speed is not beyond the bounce value, the chain stops here and _hState keeps
                // last frame's value, so input is not read this frame.
                if ((_surfaceData.hasHitLeftWall || _surfaceData.hasHitSpike225 || _surfaceData.hasHitSpike315) && (_hState != AvatarHState.SlideRight || _surfaceData.surface_angle > 60)) {
                        // Leftward speed beyond _bounceBack_x_velo is cut to exactly
                        // -_bounceBack_x_velo, and the BounceRight state and animation start.
                        if (_x_velo < -_bounceBack_x_velo) {
                            _x_velo = -_bounceBack_x_velo;
                            this._hState = AvatarHState.BounceRight;

                            SetAnimHorizontalBounce(AvatarHState.BounceRight);
                        
                            //play sound
                            _soundInterface.PlaySound(HopterSoundType.bounce);
                        }

                    } else if ((_surfaceData.hasHitRightWall || _surfaceData.hasHitSpike045 || _surfaceData.hasHitSpike135) && (_hState != AvatarHState.SlideLeft || _surfaceData.surface_angle < -60)) {
                        // Mirror of the left-side case for the right wall and the 045/135 spikes,
                        // with the slide check requiring an angle below -60.
                        if (_x_velo > _bounceBack_x_velo) {
                            _x_velo = _bounceBack_x_velo;
                            this._hState = AvatarHState.BounceLeft;

                            SetAnimHorizontalBounce(AvatarHState.BounceLeft);
                        
                            //play sound
                            _soundInterface.PlaySound(HopterSoundType.bounce);
                        }

                    } else if (input_data.right) {

                        this._hState = AvatarHState.Right;

                    } else if (input_data.left) {

                        this._hState = AvatarHState.Left;

                    } else if (_vState == AvatarVState.Landed && (_surfaceData.surface_angle > FLOWER_ROT_VELO)) {
                        // Slides start only when Landed with no input and a surface angle beyond
                        // 10 either way; the sign of the angle picks the direction.
                        this._hState = AvatarHState.SlideRight;

                    } else if (_vState == AvatarVState.Landed && (_surfaceData.surface_angle < -FLOWER_ROT_VELO)) {
                        this._hState = AvatarHState.SlideLeft;

                    } else {

                        this._hState = AvatarHState.Center;
                    }
            

                // set y accel
                if (_vState != AvatarVState.Landed) {
                    // Any horizontal state other than Center, bounces and slides included, adds a
                    // full lift pulse each frame while not Landed.
                    if (_hState != AvatarHState.Center) {
                        _y_accel = _y_accel + _lift_y_accel_pulse;
                        
                        // On StartOff the acceleration is raised to at least the pulse times
                        // _liftReverse_y_factor.
                        if (_vState == AvatarVState.StartOff && _y_accel < _lift_y_accel_pulse*_liftReverse_y_factor) {
                            _y_accel = _lift_y_accel_pulse*_liftReverse_y_factor;
                        }
                        if (_y_accel > _lift_y_accel_max) {
                            _y_accel = _lift_y_accel_max;
                        }
                        // The reverse factor is applied after the cap, so while falling the result
                        // can exceed _lift_y_accel_max: with accel 4, pulse 2, max 10 and factor 3
                        // it becomes (4 + 2) * 3 = 18.
                        if (_y_velo < 0) {
                            _y_accel = _y_accel*_liftReverse_y_factor;
                        }
							
                        // Lift also winds the blossom spin up to the same value.
                        _flower_rot_accel = _y_accel;
                    } else {
                        // With the Center state, lift decays linearly by _lift_y_accel_falloff per
                        // second and stops at 0.
                        _y_accel = _y_accel - _lift_y_accel_falloff * Time.deltaTime;
                        if (_y_accel < 0) {
                            _y_accel = 0;
                        }
                    }
                } else {
                    _y_accel = 0;
                }

                // Sent every frame: CharacterSoundInterface starts the fall clip only once per
                // fall and stops it on the first frame that is not Fall.
                if (_vState == AvatarVState.Fall) {
                    _soundInterface.PlaySound(HopterSoundType.fall);
                } else {
                    _soundInterface.PlaySound(HopterSoundType.fall, false);
                }

                //falloff flower blossom
                _flower_rot_accel = _flower_rot_accel - _flower_rot_accel * Time.deltaTime;
                // Spin shrinks by its own fraction deltaTime per frame; for example 20 at a 0.02 s
                // frame becomes 19.6.
                if (_flower_rot_accel < 0) {
                    _flower_rot_accel = 0;
                }


                _y_velo = WorldPhysicsPattern.CalcLiftVelocityFramewise(_y_velo,_y_accel);
                // State limits after integration: Landed keeps no downward speed, BounceDown is
                // capped at _bounceDown_y_velo and BounceUp is floored at -0.5 *
                // _bounceDown_y_velo.
                switch (_vState) {
                    case AvatarVState.Landed    : if (_vState == AvatarVState.Landed && _y_velo < 0) { _y_velo = 0; } break;
                    case AvatarVState.BounceDown: if (_y_velo > _bounceDown_y_velo) { _y_velo = _bounceDown_y_velo; } break;
                    case AvatarVState.BounceUp  : if (_y_velo < -0.5f*_bounceDown_y_velo) { _y_velo = -0.5f*_bounceDown_y_velo; } break;
                }

                //check limits
                if (_currentWindVelocity > _lift_y_velo_max) {
                    // While the wind velocity exceeds the lift limit, the y speed is clamped
                    // symmetrically to plus or minus _currentWindVelocity instead of the normal
                    // fall and lift limits.
                    if (_y_velo < -_currentWindVelocity) {
                        _y_velo = -_currentWindVelocity;
                    } else if (_y_velo > _currentWindVelocity) {
                        _y_velo = _currentWindVelocity;
                    }
                } else { 
                    // Normal limits are _fall_y_velo_min below and _lift_y_velo_max above.
                    if (_y_velo < _fall_y_velo_min) {
                        _y_velo = _fall_y_velo_min;
                    } else if (_y_velo > _lift_y_velo_max) {
                        _y_velo = _lift_y_velo_max;
                    }
                }

                SetAnimVerticalSpeed(_y_velo);

                // set x accel
                if (_hState == AvatarHState.Right) {
                    // A leftward acceleration drops straight to one pulse when right is pressed,
                    // with no decay first; otherwise pulses accumulate up to _thrust_x_accel_max.
                    if (_x_accel < 0) {
                        _x_accel = _thrust_x_accel_pulse;
                    } else { 
                        _x_accel = _x_accel + _thrust_x_accel_pulse;
                    }
                    if (_x_accel > _thrust_x_accel_max) {
                        _x_accel = _thrust_x_accel_max;
                    }
                    // While the avatar is still moving left, the capped acceleration is multiplied
                    // by _thrustReverse_x_factor.
                    if (_x_velo < 0) {
                        _x_accel = _x_accel*_thrustReverse_x_factor;
                    } else {
                        _hState = AvatarHState.Right;
                    }
                } else if (_hState == AvatarHState.Left) {
                    if (_x_accel > 0) {
                        _x_accel = -_thrust_x_accel_pulse;
                    } else {
                        _x_accel = _x_accel - _thrust_x_accel_pulse;
                    }
                    if (_x_accel < -_thrust_x_accel_max) {
                        _x_accel = -_thrust_x_accel_max;
                    }
                    if (_x_velo > 0) {
                        _x_accel = _x_accel*_thrustReverse_x_factor;
                    } else {
                        _hState = AvatarHState.Left;
                    }
                } else if (_vState == AvatarVState.Landed) {
                    if (_hState == AvatarHState.SlideRight || _hState == AvatarHState.SlideLeft) {
                        // A landed slide takes its acceleration from the slope through
                        // WorldPhysicsPattern and is capped at _ground_x_accel_max only in the
                        // slide's own direction.
                        _x_accel = WorldPhysicsPattern.SplitDriftAccelerationFromGravityOnInclination(_surfaceData.surface_angle);
                        if (_hState == AvatarHState.SlideRight && _x_accel > _ground_x_accel_max) {
                            _x_accel = _ground_x_accel_max;
                        } else if (_hState == AvatarHState.SlideLeft && _x_accel < -_ground_x_accel_max) {
                            _x_accel = -_ground_x_accel_max;
                        }
                    } else {
                        // When Landed without input or slide, landed bounce states included, no
                        // horizontal acceleration applies.
                        _x_accel = 0;
                    }
                } else if (_x_accel > 0) {
                    // When airborne with no thrust state, acceleration decays linearly toward 0 by
                    // _thrust_x_accel_falloff per second without crossing it.
                    _x_accel = _x_accel - _thrust_x_accel_falloff * Time.deltaTime;
                    if (_x_accel < 0) {
                        _x_accel = 0;
                    }
                } else if (_x_accel < 0) {
                    _x_accel = _x_accel + _thrust_x_accel_falloff * Time.deltaTime;
                    if (_x_accel > 0) {
                        _x_accel = 0;
                    }
                }

                // calc x velocity
                if (_vState == AvatarVState.Landed) {
                    // On the ground there is no speed cap, and friction and the glue threshold act
                    // only in the Center state.
                    _x_velo = WorldPhysicsPattern.CalcAccleratedVelocityFramewise(_x_velo,_x_accel);
                    if (_hState == AvatarHState.Center) {
                        if (_x_velo > 0) {
                            _x_velo = _x_velo - _ground_x_accel_friction*Time.deltaTime;
                            if (_x_velo < 0) {
                                _x_velo = 0;
                            }
                        } else if (_x_velo < 0) {
                            _x_velo = _x_velo + _ground_x_accel_friction*Time.deltaTime;
                            if (_x_velo > 0) {
                                _x_velo = 0;
                            }
                        }
                        // Any residual speed below the glue threshold snaps to 0.
                        if (Mathf.Abs(_x_velo) < _frictionFloorGlueThresh_x_velo) {
                            _x_velo = 0;
                        }
                    }
                } else {
                    _x_velo = WorldPhysicsPattern.CalcAccleratedVelocityFramewise(_x_velo,_x_accel);
                    // Airborne speed is limited to plus or minus _thrust_x_velo_max, or to plus or
                    // minus _currentWindVelocity while the wind is above the same lift limit used
                    // for the y clamp.
                    if (_currentWindVelocity > _lift_y_velo_max) {
                        if (_x_velo < -_currentWindVelocity) {
                            _x_velo = -_currentWindVelocity;
                        } else if (_x_velo > _currentWindVelocity) {
                            _x_velo = _currentWindVelocity;
                        }
                    } else  if (_x_velo < -_thrust_x_velo_max) {
                        _x_velo = -_thrust_x_velo_max;
                    } else if (_x_velo > _thrust_x_velo_max) {
                        _x_velo = _thrust_x_velo_max;
                    }
                }

                SetAnimHorizontalSpeed(_x_velo);

                // Sliding moves only along x, then adds the y change that the slope helper derives
                // from the actual x displacement, so _y_velo is ignored.
                float _former_x_position = _avatar_trans.position.x;
                if (_hState == AvatarHState.SlideLeft || _hState == AvatarHState.SlideRight) {
                    _avatar_trans.Translate(Vector3.right*Time.deltaTime*_x_velo,Space.World);
                } else {
                    _avatar_trans.Translate(new Vector3(_x_velo,_y_velo,0)*Time.deltaTime,Space.World);
                }

                if (_hState == AvatarHState.SlideRight || _hState == AvatarHState.SlideLeft) {
                    float _x_difference = _avatar_trans.position.x - _former_x_position;
                    float _y_difference = WorldPhysicsPattern.CalcVerticalToHorizontalDisplacementOnInclination(_surfaceData.surface_angle,_x_difference);
                    _avatar_trans.position = new Vector3(_avatar_trans.position.x,_avatar_trans.position.y+_y_difference,_avatar_trans.position.z);
                }

                //correct avatar position on ground
                if (_vState == AvatarVState.Landed) {
                    // Snaps y to the floor height from WorldPhysics only when it is off by more
                    // than 0.2 units.
                    float _surface_y_pos = _worldPhysics_ctrl.CheckFloorSurfacePass();

                    if (Mathf.Abs(_avatar_trans.position.y - _surface_y_pos) > 0.2f) {
                        _avatar_trans.position = new Vector3(_avatar_trans.position.x,_surface_y_pos,_avatar_trans.position.z);
                    }
                }

                UpdateBlossomRotation();
            }
        }


        /// <summary>
        /// Start dying
        /// </summary>
        public override IEnumerator Die () {

            // Set before any yield, so UpdateCharacter stops at once and the Alive check keeps
            // further dead-zone contacts from starting a second Die.
            _lifeState = AvatarLifeState.Dead;

            StartAnimDying();

            LevelManager.PauseLevel(true);

            yield return new WaitForSeconds(RESPAWN_DELAY_TIME);

            MenuSlideHud.StartDeadHudAnim();

            // RespawnTimer reloads the level after _timeBeforeRespawn.
            StartCoroutine(RespawnTimer());
            
        }

        private void AddWindForce (Collider2D c) {
            // First contact caches the current's WindCurrentControl, resets the wind velocity to
            // its maximum and plays the enter sound; if the collider lacks that component, the
            // reference stays null and every call repeats the lookup and the reset.
            if (null == _wind_ctrl) {
                _wind_ctrl = c.gameObject.GetComponent<WindCurrentControl>();
                _currentWindVelocity = _wind_velo_max;
                
                _soundInterface.PlaySound(HopterSoundType.enterWindCurrent);
            }

            if (null != _wind_ctrl) {
                // The current's acceleration goes straight into the velocities, bypassing the
                // acceleration fields.
                _x_velo = _x_velo + _wind_ctrl.AccelX*Time.deltaTime;
                _y_velo = _y_velo + _wind_ctrl.AccelY*Time.deltaTime;
            }
        }

        private void UpdateBlossomRotation () {
            float _rotation_max = 0.0f;
            if (null != this.flowerBlossom_trans) {
                // Spin applies only while moving horizontally, and its sign follows the x
                // direction; at rest both the rotation and the loop pitch are 0.
                if (_x_velo != 0) {
                    _rotation_max = _flower_rot_accel;
                }

                if (_x_velo < 0) {
                    _rotation_max = _rotation_max * -1;
                }

                // Rotate takes degrees, so a spin amount of 20 turns the blossom at 10 * 20 = 200
                // degrees per second about world up.
                flowerBlossom_trans.Rotate(Vector3.up,FLOWER_ROT_VELO*_rotation_max*Time.deltaTime,Space.World);
            }

            if (null != this.flowerBlossom_sound) {
                this.flowerBlossom_sound.pitch = Mathf.Abs(FLOWER_AUDIO_PITCH*_rotation_max);
            }
        }
    }
}
