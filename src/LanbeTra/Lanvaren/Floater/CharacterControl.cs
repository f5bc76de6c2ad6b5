using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Floater
{
	/// <summary>
	/// Character control script for the floating character avatar demand controller.
	/// The class can be used to set up every character avatar that uses the mechanics floating, bouncing/rotating,...
	/// Note: Fart is the key word here!
	/// </summary>
	public class CharacterControl : CharacterControlPattern
	{
		public const ControlsModel CTRL_MODEL = ControlsModel.ControlFreak;	// indicates whether Control-Freak is the
                                                                                // selected controller, then use it

	// Reference to the transform of the character's visuals (can be a combination of different GameObjects)
	public Transform avatarVisuals_trans;	
	// Reference to the animator of the character's visuals
	public Animator _visuals_animator;
	// Reference to the particle-system of the character's visuals (can be altered in strength or east used to create a thrust-effect)
	public ParticleSystem particleEmitter;
	public Transform arrow;
	public Transform arrowTarget;
	public Transform arrowHolder;

	// reference to the WorldPhysics script
	private WorldPhysics _worldPhysics_ctrl;

	// the transform of the avatar (for our fleet, this is the parent level container)
	private Transform _avatar_trans;

	private PathAnalyser _pathAnalyser;

	// state variables
	public AvatarFloatState _floatState;
	public AvatarLifeState _lifeState = AvatarLifeState.Alive;

	// velocities
	// effective velocity
	private Vector2 _velo = Vector2.zero;
	// drifting velocity means the actual velocity with which the avatar is moving and can be found in avatar._velo_drift
	private Vector2 _velo_drift = Vector2.zero;	

	// velocity of the head or the popper the avatar is moving towards
	private Vector2 _velo_head = Vector2.zero;		

	// velocity of the water currents the avatar is moving through (= Accel * deltaTime)
	private Vector2 _velo_water = Vector2.zero;
	private float _velo_water_max;
	public const float VELO_WATER_MAX = 80f;
	public const float VELO_WATER_FALLOFF = 80f;

	// accelerations/forces
	private Vector2 _accel = Vector2.zero;		// effective acceleration/force based on input
	private float _accel_time_start;    // start of the acceleration/fart

 	// velocity boosts
	private float _velo_boost_add;
	private float _boost_time_start;

	// paused?
	private bool _paused = true;

	// values
	public float DRIFT = 0.8f;
	public float VELO_MAX = 35f;
    public float VELO_BOUNCE = 10f;
    public float ACCEL_FART = 20f;
	public float ACCEL_FART_BOUNCE = 15f;
    public float ACCEL_SHADOWDRIFT_TIME = 0.25f;

	// variables for rotation
	private bool _hasTargetAngle = false;
	private float _targetAngle = 0f;
	public float ROTATION_LERP_SPEED = 8f;
    public float MIN_FART_TIME = 0.02f;

	// bounce vars
	private bool _bouncingOff = false;
	private bool _bouncingSlow = false;
	private float _bounceOffTime = 0f;
	private float _bounceSlowTime = 0f;
        
        // current water 
        private WaterCurrentControl _water_ctrl;

		// PropertyCenter reference to get the respawn time from. This way, every floater avatar can have individual timing
		private float _timeBeforeRespawn;
		private CharacterSoundInterface _soundInterface;

		private bool _playedOneSoundPerInput;
		private FeedbackManager _feedbackManager;
		private float _fartTime;



	/// <summary>
	/// Gets the avatar's transform, which is the parent component that encloses all avatar subobjects.
	/// </summary>
	/// <value>the avatar's transform</value>
	public Transform AvatarTrans
	{
		get { return _avatar_trans; }
			
	}

	/// <summary>
	/// Gets the avatar's visual's transform, which is one of the subobject of the avatar.
	/// </summary>
	/// <value>The avatar visuals' transform.</value>
	public Transform AvatarVisualsTrans
	{
		get { return avatarVisuals_trans; }

	}
		
	/// <summary>
	/// returns the current state of the character's life regardless of its state of rotation/floating
	/// </summary>
	public AvatarLifeState StateLife {
		get { return _lifeState; }
	}

	/// <summary>
	/// returns the drift-velocity on the screen's y-axis (will later be replaced by a more general and OOP-conform solution
	/// where every agent has to decleare a current velocity-property
	/// </summary>
	public float VelocityY
	{
		get { return _velo_drift.y; }
	}

	/// <summary>
	/// returns the drift-velocity on the screen's x-axis (will later be replaced by a more general and OOP-conform solution
	/// where every agent has to decleare a current velocity-property
	/// </summary>
	public float VelocityX
	{
		get { return _velo_drift.x; }
	}
        
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();

		if (debug) 
			UnityEngine.Debug.Log("OVERRIDE CharacterControlPattern Awake() called!");

		// The avatar transform is this object's own transform; Translate moves and rotates it
		// directly.
		_avatar_trans = transform;
		this.Init();

		// register for pause-interception 
		LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
    public override void Start()
    {
        base.Start();

		if (debug)
			UnityEngine.Debug.Log("OVERRIDE CharacterControlPattern Start() called!");

        // UpdateCharacter calls _worldPhysics_ctrl every frame without a null check, so a
        // WorldPhysics instance must exist before the first update.
        _worldPhysics_ctrl = WorldPhysicsPattern.Instance as WorldPhysics;
		_soundInterface = CharacterSoundInterface.Instance;
		PropertyCenter _propCenter = PropertyCenterPattern.Instance as PropertyCenter;
		// Without a PropertyCenter the respawn delay stays 0 and the level reloads right after the
		// death HUD starts.
		if (null != _propCenter)
			_timeBeforeRespawn = _propCenter.timeBeforeRespawn;

        if (debug) 
		{
			if ( null == _worldPhysics_ctrl )
				UnityEngine.Debug.Log ("WorldPhysics Instance not found!");
        }
		_feedbackManager = FeedbackManager.Instance;
    }

	/// <summary>
	/// Init this instance.
	/// </summary>
    protected override void Init()
    {
        base.Init();

		if (debug)
			UnityEngine.Debug.Log("OVERRIDE CharacterControlPattern Init() called!");
    }

	/// <summary>
	/// Determines whether the specified level is paused.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> the level is paused.</param>
	public void OnPauseLevel(bool pause)
	{
		this._paused = pause;
		// Particle emission follows the pause state, so thrust particles stop while paused.
		particleEmitter.enableEmission = !pause;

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
	/// Reacts by the other collider's layer number only. Layer 19 must carry a WaterCurrentControl
	/// for the current to push, and layer 13 kills the character.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D c)
	{
		int otherObjectLayer = c.gameObject.layer;

		if (otherObjectLayer == 18)
		{
			Debug.Log("Collected Air Bubble.");
		}
		if (otherObjectLayer == 19)
		{
			AddWaterForce(c);
		}
		if (otherObjectLayer == 23)
		{
			Debug.Log("Hit Jellyfish Bouncer.");
		}
		// death zones
		if(otherObjectLayer == 13 && _lifeState != AvatarLifeState.Dead)
		{
			// Feedback is spawned at z = -3 so it sits in front of the level on the z axis.
			_feedbackManager.MakeFeedBack(new Vector3(transform.position.x, transform.position.y, -3.0f), Quaternion.identity, FeedBackType.DeathZone);
			StartCoroutine (Die());
		}
	}
	
	/// <summary>
	/// Adds the current's acceleration again every physics step spent inside it. It is skipped
	/// while paused, and for 1 s after a bounce so a bounce cannot be undone by the current.
	/// </summary>
	private void OnTriggerStay2D(Collider2D c)
    {
        // apply water velocity - to allow fart during current ride, don't apply while bouncing off obstacles
        if (!_paused && !_bouncingSlow && c.gameObject.layer == 19)
        {
            AddWaterForce(c);

        }

	}
    
    /// <summary>
    /// Clearing the reference is what lets DecreaseWaterForce start the falloff, and makes the next
    /// entry count as a fresh current.
    /// </summary>
    private void OnTriggerExit2D(Collider2D c)
    {
        // remove reference when no longer in collider
        if (c.gameObject.layer == 19)
        {
            _water_ctrl = null;
        }
    }


	/// <summary>
	/// Kills the character and reloads the level after a specific delay (uses Monobehaviour delay)
	/// </summary>
	public override IEnumerator Die()
	{
		if (debug) {
			Debug.Log("Die");
		}

		// The death animation starts before pausing, so it is already set when the level stops.
		SetAnimState(FloaterAnimState.Dying);

        _lifeState = AvatarLifeState.Dead;


		// Ensure we are paused.
		LevelManager.PauseLevel (true);

		// Wait a second and let the animation kick in, as we 
		// don't want to jarringly cut off the death visuals.
		yield return new WaitForSeconds( 0.5f );

		// Now show the death hud.
		MenuSlideHud.StartDeadHudAnim ();

        StartCoroutine(DelayLevelReload());

        

    }
    
    /// <summary>
    /// Started from Die after its 0.5 s wait, so the total time from death to reload is 0.5 s plus
    /// _timeBeforeRespawn.
    /// </summary>
    IEnumerator DelayLevelReload()
    {
        yield return new WaitForSeconds(_timeBeforeRespawn);
		LevelManager.ReloadCurrentLevel();
        
    }

	/// <summary>
	/// Detects incoming water currents and adds the current's acceleration onto the _velo_water velcoticy that is being 
	/// applied to _floatstate == Floting or Farting
	/// </summary>
	/// <param name="c">Collider2D of the current's trigger</param>
	private void AddWaterForce(Collider2D c)
	{
		// The first trigger contact with a current resets the speed cap to VELO_WATER_MAX and
		// plays the enter sound once. Staying inside does neither again until OnTriggerExit2D
		// clears the reference.
		if (null == _water_ctrl)
		{ // if is the first water current, reset max value because max value would still be saved from last currnet
			_water_ctrl = c.gameObject.GetComponent<WaterCurrentControl>();
			_velo_water_max = VELO_WATER_MAX;
			_soundInterface.PlaySound(FloaterSoundType.enterWaterCurrent);
		}
		if (_water_ctrl != null)
		{
			// The velocity grows by accel * deltaTime per call, capped at _velo_water_max. Example:
			// AccelX 10 at deltaTime 0.02 adds 0.2 per call.
			_velo_water = Vector2.ClampMagnitude(_velo_water + new Vector2( _water_ctrl.AccelX, _water_ctrl.AccelY ) * Time.deltaTime, _velo_water_max);
		}
	}

	/// <summary>
	/// Decreases the water force
	/// </summary>
	private void DecreaseWaterForce()
	{
		// Outside a current the cap shrinks by VELO_WATER_FALLOFF per second. With 80 and 80 it
		// reaches 0 after 1 s, and the water velocity is then zeroed rather than clamped to a zero
		// length.
		if (null == _water_ctrl && _velo_water_max > 0f)
		{ // outside of any water current, let the max value of the water velocity fall off
			_velo_water_max -= VELO_WATER_FALLOFF * Time.deltaTime;
			if (_velo_water_max < 0f)
				_velo_water_max = 0f;

			if ( _velo_water_max > 0f)
				_velo_water = Vector2.ClampMagnitude(_velo_water, _velo_water_max);
			else
				_velo_water = Vector2.zero;
			
		}
	}

	/// <summary>
	/// Resets the water force
	/// </summary>
	private void ResetWaterForce()
	{
		_velo_water = Vector2.zero;
	}

	/// <summary>
	/// Uses collision detections (from trigger providers) in SFH.
	/// Set's the _floatState based on the collision analysis.
	/// </summary>
	private void SetAvatarState( InputContainer input_data, WorldPhysics.SurfaceCollisionData collision_data,
                                WorldPhysics.InputCollisionData inputCollisionData)
	{
        // For 0.30 s after a bounce the state is not reassigned, so it stays Farting as
        // CalcVelocity left it.
        if (!_bouncingOff)
		{

            if (inputCollisionData.hasHitSomething)
            {
				// A death hit still falls through to Bouncing in the same frame. UpdateCharacter
				// stops only from the next frame, once _lifeState is Dead.
				if (inputCollisionData.hasHitDeath == true)
				{
					_feedbackManager.MakeFeedBack(new Vector3(transform.position.x, transform.position.y, -3.0f), Quaternion.identity, FeedBackType.DeathZone);
					StartCoroutine (Die());
				}
				_floatState = AvatarFloatState.Bouncing;
            }

            else if (!collision_data.hasHitSurface && input_data.doPropulsion)
			{
				// Each frame with propulsion restarts the timer used for the shadow drift below.
				_accel_time_start = Time.time;
				_floatState = AvatarFloatState.Farting;
            }
			else
			{
				// After propulsion stops the state stays Farting for ACCEL_SHADOWDRIFT_TIME (0.25
				// s), then switches to Floating.
				if (Time.time - _accel_time_start < ACCEL_SHADOWDRIFT_TIME)
					_floatState = AvatarFloatState.Farting;
				else
					_floatState = AvatarFloatState.Floating;
			}
          
        }
	}

	/// <summary>
	/// Calcs the acceleration for the avatar
	/// </summary>
	/// <param name="input_data">Input_data.</param>
	private void CalcAcceleration( InputContainer input_data )
	{
        switch (this._floatState) 
		{
			case AvatarFloatState.Bouncing:
			{
				_accel = Vector2.zero;
				break;
			}
			// Thrust points along the avatar's negative up axis, so the side facing down is the
			// forward direction. It is reduced from 20 to 15 during the 1 s slow-bounce window.
			case AvatarFloatState.Farting:
			{
                // add thrust and afterburner
                if (!_bouncingSlow)
                    _accel = new Vector2(-_avatar_trans.up.x, -_avatar_trans.up.y) * ACCEL_FART;
                else
                    _accel = new Vector2(-_avatar_trans.up.x, -_avatar_trans.up.y) * ACCEL_FART_BOUNCE;

				break;
			}
			// Floating uses exactly the same acceleration as Farting.
			case AvatarFloatState.Floating:
			{
                // add thrust and afterburner
                if (!_bouncingSlow)
                    _accel = new Vector2(-_avatar_trans.up.x, -_avatar_trans.up.y) * ACCEL_FART;
                else
                    _accel = new Vector2(-_avatar_trans.up.x, -_avatar_trans.up.y) * ACCEL_FART_BOUNCE;

				break;
			}
		}
        
	}

	/// <summary>
	/// Calculate the Velocity given the input_data and all collisions-relevant data
	/// </summary>
	/// <param name="input_data">Input_data.</param>
	/// <param name="inputCollisionData">Input collision data.</param>
	/// <param name="collision_data">Collision_data.</param>
	private void CalcVelocity( InputContainer input_data, WorldPhysics.InputCollisionData inputCollisionData, 
                                WorldPhysics.SurfaceCollisionData collision_data)
	{

        // Two bounce windows measured from the last bounce: 0.30 s locking direction and state,
        // and 1 s of reduced thrust with water ignored.
        if (Time.time - _bounceOffTime > 0.30f)
         _bouncingOff = false;

        if (Time.time - _bounceSlowTime > 1f)
            _bouncingSlow = false;

	switch (this._floatState) 
		{
			case AvatarFloatState.Bouncing:
			{
                // Any accumulated current velocity is dropped on impact.
                ResetWaterForce();

                // Animation and sound fire only on the first bounce of a window, not on repeated
                // contacts within 0.30 s.
                if (!_bouncingOff)
                {
                SetAnimState(FloaterAnimState.Bounce);
				_soundInterface.PlaySound(FloaterSoundType.bounce);
                }
                //calc realistic reflection vector
                //hint: first: velo = velo.normalized! - due to 2d-version of the function


                _velo_drift = WorldPhysicsPattern.Calc2DReflectionVector(_velo_drift.normalized, 
															inputCollisionData.surface_norm, VELO_BOUNCE);
				
				//kick towards orthogonal - if we hit a wall directly (reflection won't change moving direction)
				float angleOfReflection = Vector2.Angle(inputCollisionData.surface_norm, _velo_drift);

				//kick - now we need the angle towards the y-axis
				_targetAngle = Vector2.Angle(Vector2.up, _velo_drift);

				//let's see whether we have to mirror the toward or not (without mirroring, velo would be left diagonal
				if (Vector2.Dot(Vector2.right, _velo_drift) > 0)
				 _targetAngle = -_targetAngle;

                //if our rotation-matrix is defined (0° pointing towards right and positive), we have to add
                //180° to rotate it correctly without biasing the angle or length
                _targetAngle += 180;

                // The target angle above is the angle from world up, negated when moving right and
                // turned by 180 because forward is negative up. When the new direction is more
                // than 60° from the surface normal, it is nudged a further 15° in a direction
                // chosen by which way the normal faces and whether the avatar moves up or down.
                if (angleOfReflection > 60)
                {
                    if (Vector2.Dot(Vector2.right, inputCollisionData.surface_norm) > 0 )
                    {
                        if (Vector2.Dot(Vector2.up, _velo_drift) > 0)
                        {
                            _targetAngle -= 15 ;
                        }
                        else
                        {
                            _targetAngle += 15 ;
                        }
                    }
                    else
                    {
                        if (Vector2.Dot(Vector2.up, _velo_drift) > 0)
                        {
                            _targetAngle += 15 ;
                        }
                        else
                        {
                            _targetAngle -= 15 ;
                        }
                    }
                }
                
                // Both bounce timers start now, and the state is set to Farting so the following
                // frames steer through the bounce branches.
                _bouncingOff = true;
                _bouncingSlow = true;
                _bounceOffTime = Time.time;
                _bounceSlowTime = Time.time;

                _floatState = AvatarFloatState.Farting;
                break;
			}
			case AvatarFloatState.Farting:
			{
                //wenn nicht gerade zurückgekickt wird ...
                if (!_bouncingOff)
                {
				// Normal motion: the drift is accelerated by the thrust computed in
				// CalcAcceleration.
				_velo_drift = WorldPhysicsPattern.Calc2DAcceleratedVelocityFramewise(this._velo_drift, this._accel);
                }

                //sonst Richtung nur durch _velo_head bestimmen
                else
                {
                    // During the 0.30 s lock the speed is kept, but the direction follows the
                    // avatar's facing while it rotates toward _targetAngle.
                    _velo_drift = -_avatar_trans.up * _velo_drift.magnitude;
                //Sonderfall - bouncing slow -> predict there's no bounce needed
                    if (_bouncingSlow)
                    {
                        //check whether this movement direction would require any checks
                        WorldPhysics.FollowUpCollsionData fduc =
                                    _worldPhysics_ctrl.CheckFollowupCollision(_velo_drift);

						// followups could be 180°-correct, if so, normalize the velocity drift to _velo_max 
						// (the orientation already was determined by _velo_drift)
                        if (fduc.collision)
                        {
                            // If the new heading would hit again, the motion is replaced by the
                            // collision normal at full VELO_MAX speed.
                            _velo_drift = fduc.collision_norm * VELO_MAX;
                        }
                        
                    }
                }

                break;
			}
			case AvatarFloatState.Floating:
			{	
                //wenn das gerade nicht der Abprallfall ist wird einfach die normale Kraft verwendet
                //um _velo_drift zu berechnen ...
                if (!_bouncingOff)
                {
				// Same rule as the Farting branch.
				_velo_drift = WorldPhysicsPattern.Calc2DAcceleratedVelocityFramewise(_velo_drift, _accel);
                }

                //sonst Richtung nur durch _velo_head bestimmen
                else
                {
                    // Same locked direction and follow-up check as the Farting branch.
                    _velo_drift = -_avatar_trans.up * _velo_drift.magnitude;
                    //Sonderfall - bouncing slow -> predict there's no bounce needed
                    if (_bouncingSlow)
                    {
                        //check whether this movement direction would require any checks
                        WorldPhysics.FollowUpCollsionData fduc =
                                    _worldPhysics_ctrl.CheckFollowupCollision(_velo_drift);

                        // followups could be 180°-correct, if so, normalize the velocity drift to _velo_max 
                        // (the orientation already was determined by _velo_drift)
                        if (fduc.collision)
                        {
                            _velo_drift = fduc.collision_norm * VELO_MAX;
                        }
        
                    }
                }
				break;
			}
		}

        //clamp wertebereich - equation automatically determines new velocity based
        // on new accelleration (multiply by [previous velocity] and save it as new 
        // velocity)
		if (_velo_drift.magnitude > this.VELO_MAX )
		{
			// Speed is capped at VELO_MAX (35 by default) before being blended with the heading.
			_velo_drift = Vector2.ClampMagnitude(_velo_drift, VELO_MAX);
		}
        

        // head- und final-geschwindigkeit in Abhängigkeit der drift-geschwindigkeit
        
        _velo_head = -_avatar_trans.up * _velo_drift.magnitude;

        // The final velocity blends drift with facing at the same speed. With DRIFT 0.8, drift
        // (10,0) and heading (0,-10) give (8,-2).
        _velo = DRIFT * _velo_drift + ( 1f - DRIFT ) * _velo_head;

        // Current velocity is added only outside the 1 s slow-bounce window.
        if (!_bouncingSlow)
            _velo += _velo_water;

	}

	/// <summary>
	/// Uses the calculated values to translate the avatar and rotate him, if input is given
	/// </summary>
	/// <param name="input_data">Input_data.</param>
	private void Translate(InputContainer input_data)
	{
		//endgültige bewegung
		_avatar_trans.Translate( new Vector3(_velo.x, _velo.y, 0f)* Time.deltaTime, Space.World );


		// Rotation input accumulates into the target angle. The first input seeds it from the
		// current z rotation, so the turn starts where the avatar is.
		if (input_data.rotationInput != 0)
		{
			if (_hasTargetAngle == true)
				_targetAngle += input_data.rotationInput;
			else
			{
				_hasTargetAngle = true;
				_targetAngle = _avatar_trans.localRotation.eulerAngles.z + input_data.rotationInput;
			}
		}
		else
		{
			// Without input the first frame locks the target to the current angle, so the avatar
			// holds still instead of turning toward 0.
			if (_hasTargetAngle == false)
			{
				// pointing to head --> set target angle to current angle before translation!
				_hasTargetAngle = true;
				_targetAngle = _avatar_trans.localRotation.eulerAngles.z;
			}
		}
		
		if ( _hasTargetAngle )
		{
            float LERP_MULITPLIER = 1f;

            if (_bouncingOff)
                LERP_MULITPLIER = 1.2f;

				Quaternion newQuat = Quaternion.identity;
				newQuat.eulerAngles = new Vector3(0f, 0f, _targetAngle);
             
				// The lerp factor scales with frame time. At deltaTime 0.02 it is 0.16, or 0.192
				// while bouncing off.
				_avatar_trans.localRotation = Quaternion.Lerp(_avatar_trans.localRotation, newQuat, Time.deltaTime * ROTATION_LERP_SPEED * LERP_MULITPLIER);

		}
		
	}

	/// <summary>
	/// Plays the sound(s) for this floater - note: comprises a focus on emitting inputs; continuing sounds (like fart) 
	/// have to be played by the CharacterSoundsInterface-class
	/// </summary>
	/// <param name="input_data">Input_data.</param>
	private void PlaySound(InputContainer input_data)
	{
		//if input is flowing in, not once a time and sound is not playing, start it
		// This bool (_playedOneSoundPerInput) should bring in the antispasmodic
		if (_playedOneSoundPerInput == false && input_data.rotationInput != 0) 
		{
			// Animation and sound start once per continuous rotation input and reset only when the
			// input returns to 0.
			SetAnimState(FloaterAnimState.Fart);
			_soundInterface.PlaySound(FloaterSoundType.fart);
			
			_playedOneSoundPerInput = true;
		}
		// if input is finished and sound can be finished
		else if (_playedOneSoundPerInput == true && input_data.rotationInput == 0) 
		{
			// _fartTime counts the seconds of a held input and restarts at 0 on release.
			_fartTime = 0;
			_playedOneSoundPerInput = false;
			SetAnimState(FloaterAnimState.Float);
		} 
		else
			_fartTime += Time.deltaTime;
	}

	/// <summary>
	/// Update the character using the player's input input_data, the Set-Methods and the element-private functions
	/// </summary>
	/// <param name="input_data">Input_data.</param>
	public override void UpdateCharacter( InputContainer input_data )
	{
		

		// Once dead, no movement, collision or sound runs until the level reloads.
		if (StateLife != AvatarLifeState.Dead)
		{

            // Order matters: falloff, then collisions, state, acceleration, velocity and
            // translation. Each step reads values the previous one set in this frame.
            DecreaseWaterForce();
            //calc collisions
            WorldPhysics.SurfaceCollisionData collision_data =
                _worldPhysics_ctrl.GetSurfaceCollisionData();

			//its important here that *now* surface collisions will be checked (new position will be known)
			WorldPhysics.InputCollisionData inputCollisionData =
                _worldPhysics_ctrl.CheckCollisionForInput(_velo_drift, _avatar_trans.position);

            //set states
            SetAvatarState(input_data, collision_data, inputCollisionData);

            //This is were all the calculation take place
            CalcAcceleration(input_data);
            CalcVelocity(input_data, inputCollisionData, collision_data);

            //This is the only place were a translation happens
            Translate(input_data);
			PlaySound(input_data);
		}
	}

	/// <summary>
	/// Play a single animation for the visuals of the avatar, based on a state
	/// </summary>
	/// <param name="state">State of the animation.</param>
	private void SetAnimState(FloaterAnimState state, bool _animstate = true)
	{
		switch (state) 
		{
			case FloaterAnimState.Idle:
			{
				break;
			}
			case FloaterAnimState.Boost:
			{
				break;
			}
			case FloaterAnimState.Fart:
			{
				_visuals_animator.SetBool("Fart", _animstate);
				break;
			}
			case FloaterAnimState.Float:
			{
				_visuals_animator.SetBool("Fart", false);
				break;
			}
			case FloaterAnimState.Bounce:
			{
				_visuals_animator.SetTrigger("BounceTrigger");
				break;
			}
			case FloaterAnimState.Dying:
			{
				_visuals_animator.SetBool("Death", _animstate);
				break;
			}
		}
	}

	#region enums

	/// <summary>
	/// Farting means thrust and direction are active, Floating is the idle drift, and Bouncing
	/// lasts one frame before becoming Farting.
	/// </summary>
	public enum AvatarFloatState
	{
		Floating,
		Farting,
		Bouncing
	}

	public enum FloaterAnimState
	{
		Idle,
		Boost,
		Fart,
		Float,
		Bounce,
		Dying
	}

	public enum AvatarLifeState
	{
		Dead,
		Spawning,
		Alive
	}
	#endregion
}
}
