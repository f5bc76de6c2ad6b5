/*
 * Moves a 2D runner avatar one frame at a time and reacts to trigger zones. An outside caller
 * passes input to UpdateCharacter, which asks WorldPhysics for surface data and then steps a
 * vertical state machine (Run, JumpOff, CliffOff, Fall) and a facing direction whose sign is held
 * in _avatarHead_dir. Trigger callbacks, chosen by physics layer, start death, shift the terrain
 * layer, or apply speed-zone multipliers that later decay back to 1. Coroutines time the
 * short-lived states and the death sequence, which pauses the level and later reloads it through
 * Respawn.
 */
using UnityEngine;
using System.Collections;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Runner
{
	public class CharacterControl : CharacterControlPattern
	{
		#region Enums

		/// <summary>
		/// UpdateCharacter does its work only while Alive; FallToDeath sets DyingAir and Die sets
		/// Dead.
		/// </summary>
		public enum AvatarLifeState
		{
			DyingGround,
			DyingAir,
			DyingSpace,
			Dead,
			Spawning,
			Alive,
		}


		/// <summary>
		/// Starts as Front with _avatarHead_dir at +1, and each InvertMoveDirection toggles both,
		/// so Front pairs with a positive heading and Back with a negative one.
		/// </summary>
		public enum AvatarHState
		{
			Front,
			Back,
		}


		/// <summary>
		/// JumpOff lasts at most JUMP_OFF_TIME and CliffOff lasts CLIFF_OFF_TIME, each ending in
		/// Fall unless a landing already set Run. Fall is also the start state, so the avatar first
		/// drops onto the ground.
		/// </summary>
		public enum AvatarVState
		{
			Run,
			CliffOff,
			JumpOff,
			Fall,
		}

		#endregion Enums

		#region Constants

		/// <summary>
		/// Angle in degrees for Vector3.Angle: a swipe less than 85 degrees away from the backward
		/// direction counts as a reversal.
		/// </summary>
		private const float SWIPE_INPUT_THRESH     = 85.0f;
		private const float RESPAWN_DELAY_TIME     = 1.8f;
		private const float JUMP_OFF_TIME          = 0.1f;
		private const float CLIFF_OFF_TIME         = 0.4f;
		private const float FLIP_ROT_MULTI         = 10.0f;
		/// <summary>
		/// Decay rate per second for speed multipliers; at dt 0.02 a multiplier of 2.0 loses
		/// 2.0*2.2*0.02 = 0.088 in one frame.
		/// </summary>
		private const float SPEED_ZONE_FALLOFF     = 2.2f;

		#endregion Constants

		#region props

		public AvatarLifeState _avatar_lifeState   = AvatarLifeState.Alive;
		private AvatarVState   _avatar_vState      = AvatarVState.Fall;
		/// <summary>
		/// Sign gives the run direction along local right and the value scales forward speed. It is
		/// 0 after StopMovement and shrinks to 0.6 in size on a reversal while DyingAir.
		/// </summary>
		private float          _avatarHead_dir     = 1.0f;
		/// <summary>
		/// Set by speed zones and eased back to 1. Only the right multiplier scales movement in
		/// UpdateCharacter.
		/// </summary>
		private float          _speedMultiplierRun_left  = 1.0f;
		private float          _speedMultiplierRun_right = 1.0f;


		public Transform      _visuals_trans;
		public Animator       _visuals_animator;

		public Feedback       slidingPfx;
		public Feedback       speedZonePfx;


		private WorldPhysics      _worldPhysics_ctrl = null;


		// ****** other ****** 
		protected  Transform             _avatar_trans;
		public     PathAnalyser          _pathAnalyser;
		private    BoxCollider2D         _avatar_collider;
		private   CharacterSoundInterface _soundInterface;
		private   FeedbackManager       _feedbackManager;

		#region def props

		private float           _avatarRun_speed;
		private float           _avatarJumpFar_speed;
		private float           _avatarJumpOff_speed;
		private float           _avatarRot_air_speed;
		private float           _avatarRot_land_speed;

		/// <summary>
		/// World-space direction fixed when a jump or cliff-off starts, so rotation in the air does
		/// not bend the flight path until a wall hit resets it.
		/// </summary>
		private Vector3          _avatarFlying_dir;
		private float            _timeBeforeRespawn;

		#endregion def props

		#region state props 

		private AvatarHState     _avatar_hState;
		private float            _avatarFall_speed;
		/// <summary>
		/// True only while CliffOffTimer runs; it is passed to the gravity query and blocks a
		/// second cliff-off from starting.
		/// </summary>
		private bool             _gravity_isFixedDown;

		/// <summary>
		/// Latch for the first terrain-shift zone entered. Later zones are ignored until that same
		/// object, kept in _terrainShift_zone, is exited.
		/// </summary>
		private bool             _terrainShift_isEntered;
		private GameObject       _terrainShift_zone;
		private bool             _terrainShift_isBlocked;

		/// <summary>
		/// Counts overlapping speed zones, so fall-off starts only after the last one is left.
		/// </summary>
		private bool             _doSpeedZoneFallOff;
		private int              _speedZoneCounter;
		/// <summary>
		/// Refreshed on each airborne frame from hasFoundSurface; JumpOffTimer reads it to end the
		/// jump phase early.
		/// </summary>
		private bool             _cancelJumpOff;

		#endregion state props


		#region group access

		public Transform AvatarTrans {
			get { return _avatar_trans; }
		}


		public AvatarLifeState StateLife {
			get { return _avatar_lifeState; }
		}


		public AvatarHState StateH {
			get { return _avatar_hState; }
		}


		public AvatarVState StateV {
			get { return _avatar_vState; }
		}

		#endregion group access


		#endregion props


		#region basic


		public override void Awake()
		{
			base.Awake();


			// lokal references
			_avatar_trans   = transform;
			// Slide reads and writes this collider's size, so the object needs a BoxCollider2D.
			_avatar_collider = collider2D as BoxCollider2D;

			// init process
			Init();
		}


		public override void Start()
		{
			base.Start();

			// If no PropertyCenter of this type exists, the speed fields keep their default of 0.
			PropertyCenter pc   = PropertyCenterPattern.Instance as PropertyCenter;


			if (null != pc) {

				// retrieve movement values
				_avatarRun_speed        = pc.avatarRunSpeed;
				_avatarJumpFar_speed    = pc.avatarJumpFarSpeed;
				_avatarJumpOff_speed    = pc.avatarJumpOffSpeed;
				_avatarRot_air_speed    = pc.avatarAirRotationSpeed;
				_avatarRot_land_speed   = pc.avatarLandRotationSpeed;

				_timeBeforeRespawn      = pc.timeBeforeRespawn;
			}


			// set worldphysic control
			_worldPhysics_ctrl = WorldPhysicsPattern.Instance as WorldPhysics;


			_soundInterface   = CharacterSoundInterface.Instance;
			_feedbackManager = FeedbackManager.Instance;


			StartCoroutine(StartDelayTimer());
		}


		/// <summary>
		/// Runs from Awake, before Start loads the speeds. It needs _avatar_trans, which Awake sets
		/// just before the call, to build the flying direction.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			// set init 
			_avatar_lifeState    = AvatarLifeState.Alive;
			_avatar_hState       = AvatarHState.Front;
			_avatar_vState       = AvatarVState.Fall;

			_avatarFall_speed  = 0.0f;
			_avatarHead_dir    = 1.0f;

			_speedMultiplierRun_left  = 1.0f;
			_speedMultiplierRun_right = 1.0f;
			_avatarFlying_dir    = _avatar_trans.right * _avatarHead_dir;


			// set animation controls
			ResetAnimToIdle();
		}


		void Respawn()
		{
			// Reloading the level is what resets the avatar after a death; no state is restored
			// here.
			LevelManager.ReloadCurrentLevel();
		}


		void StartAnimRun()
		{
			// The fixed FLIP_ROT_MULTI value serves as the running value for the animator's
			// speed_H.
			_visuals_animator.SetFloat("speed_H", FLIP_ROT_MULTI);
			_visuals_animator.SetBool("isGrounded", true);
			_visuals_animator.SetBool("isSliding", false);
		}


		void StartAnimSlide()
		{
			_visuals_animator.SetBool("isSliding", true);
		}


		void StartAnimJump()
		{
			_visuals_animator.SetFloat("speed_V", 0.0f);
			_visuals_animator.SetBool("isGrounded", false);
		}


		void SetAnimJumpSpeed(float speed)
		{
			_visuals_animator.SetFloat("speed_V", speed);
		}


		void StartAnimDead()
		{
			_visuals_animator.SetBool("isDead", true);
		}


		void StartAnimDying()
		{
			_visuals_animator.SetBool("isDying", true);
		}


		void ResetAnimToIdle()
		{
			_visuals_animator.SetFloat("speed_H", 0.0f);
			_visuals_animator.SetFloat("speed_V", 0.0f);
			_visuals_animator.SetBool("isGrounded", false);
			_visuals_animator.SetBool("isDead", false);
			_visuals_animator.SetBool("isDying", false);


			// FlipAnimSprite toggles the sign of x, so a negative scale is flipped once to restore
			// the default facing.
			if (_visuals_trans.localScale.x < 0)
				FlipAnimSprite();
		}
		

		void FlipAnimSprite()
		{
			Vector3 scale = _visuals_trans.localScale;
			scale.x *= -1;
			_visuals_trans.localScale = scale;			
		}
		

		#endregion basic


		#region public interface

		public AvatarVState GetAvatarVState()
		{ return _avatar_vState; }


		public AvatarHState GetAvatarHState()
		{ return _avatar_hState; }

		#endregion puiblic interface


		#region collider events

		void OnTriggerEnter2D(Collider2D c)
		{
			// Unity layer indices: 13 and 10 lead to CristalDeath, 11 reloads the level at once,
			// 15 to 17 are terrain-shift zones, and 26 holds speed zones.
			if (c.gameObject.layer == 13 ||
					c.gameObject.layer == 10) {
				CristalDeath();

			}


			else if (c.gameObject.layer == 11) {
				SpaceDeath();

			}


			else if (c.gameObject.layer == 15 ||
						c.gameObject.layer == 16 ||
						c.gameObject.layer == 17) {
				TerrainShiftIn(c.gameObject);
			}



			else if (c.gameObject.layer == 26) {
				SpeedZoneControl zone = c.gameObject.GetComponent<SpeedZoneControl>();
				if (null != zone) {
					// The zone entered last overwrites both multipliers and stops any fall-off in
					// progress.
					_speedZoneCounter++;
					_doSpeedZoneFallOff = false;
					_speedMultiplierRun_left  = zone.speedMultiplierLeft;
					_speedMultiplierRun_right = zone.speedMultiplierRight;
					if (null != speedZonePfx) {
						speedZonePfx.GiveFeedback(transform.position, transform.rotation);
					}

					// A right multiplier above 1 plays the speed-zone clip; anything else,
					// including exactly 1, plays the slime clip.
					_soundInterface.PlaySound((_speedMultiplierRun_right > 1.0f) ?
						CharacterSoundInterface.AudioClips.enterSpeedZone :
						CharacterSoundInterface.AudioClips.enterSlime);
				}
			}
		}


		void OnTriggerExit2D(Collider2D c)
		{
			if (c.gameObject.layer == 15 ||
					c.gameObject.layer == 16 ||
					c.gameObject.layer == 17) {
				TerrainShiftOut(c.gameObject);


			} else if (c.gameObject.layer == 26) {
				_speedZoneCounter--;
				// Clamped at 0 so an exit without a matching enter cannot leave the counter
				// negative.
				if (_speedZoneCounter <= 0) {

					_speedZoneCounter   = 0;
					_doSpeedZoneFallOff = true;
					if (null != speedZonePfx) {
						speedZonePfx.EndFeedback();
					}	
				}
			}
		}


		/// <summary>
		/// Moves each multiplier toward 1 by a share of its own value and clamps at 1. For example,
		/// 0.5 at dt 0.02 becomes 0.5+0.5*2.2*0.02 = 0.522. The flag clears only on a later call,
		/// once both values are exactly 1.
		/// </summary>
		public void AdjustSpeedZoneByFallOff()
		{

			float frame_deltaTime = Time.deltaTime;
			// The frame time is capped the same way here, in UpdateCharacter and in JumpOffTimer,
			// so one long frame cannot cause a large jump.
			if (WorldPhysicsPattern.CAP_FRAME &&
				frame_deltaTime > WorldPhysicsPattern.MAX_FRAME_TIME) frame_deltaTime = WorldPhysicsPattern.MAX_FRAME_TIME;


			// decrement speed multiplier right
			if (Mathf.Abs(_speedMultiplierRun_right) > 1.0f) {
				_speedMultiplierRun_right -= _speedMultiplierRun_right * SPEED_ZONE_FALLOFF * frame_deltaTime;
				if (_speedMultiplierRun_right < 1.0f) _speedMultiplierRun_right = 1.0f;
			} else if (Mathf.Abs(_speedMultiplierRun_right) < 1.0f) {
				_speedMultiplierRun_right += _speedMultiplierRun_right * SPEED_ZONE_FALLOFF * frame_deltaTime;
				if (_speedMultiplierRun_right > 1.0f) _speedMultiplierRun_right = 1.0f;
			}


			// decrement speed multiplier left
			if (Mathf.Abs(_speedMultiplierRun_left) > 1.0f) {
				_speedMultiplierRun_left -= _speedMultiplierRun_left * SPEED_ZONE_FALLOFF * frame_deltaTime;
				if (_speedMultiplierRun_left < 1.0f) _speedMultiplierRun_left = 1.0f;
			} else if (Mathf.Abs(_speedMultiplierRun_left) < 1.0f) {
				_speedMultiplierRun_left += _speedMultiplierRun_left * SPEED_ZONE_FALLOFF * frame_deltaTime;
				if (_speedMultiplierRun_left > 1.0f) _speedMultiplierRun_left = 1.0f;
			}
			else if (_speedMultiplierRun_left == 1.0f &&
					_speedMultiplierRun_right == 1.0f) {
				_doSpeedZoneFallOff = false;
			}
		}

		#endregion collider events



		#region main update

		/// <summary>
		/// Steps run in this order: fall-off, gravity query, landing, ground actions, reversal,
		/// rotation, vertical move, forward move, slide. Landing is handled before the ground step,
		/// so ground input works on the frame the avatar lands.
		/// </summary>
		public override void UpdateCharacter(InputContainer input_data)
		{
			float frame_deltaTime = Time.deltaTime;
			if (WorldPhysicsPattern.CAP_FRAME &&
				frame_deltaTime > WorldPhysicsPattern.MAX_FRAME_TIME) frame_deltaTime = WorldPhysicsPattern.MAX_FRAME_TIME;

			if (_avatar_lifeState == AvatarLifeState.Alive) {


				// act speed zone fall off
				if (_doSpeedZoneFallOff) {
					AdjustSpeedZoneByFallOff(); 
				}


				// process state gravity dependent
				bool isSliding = false;
				// The returned data drives every decision this frame and depends on the current
				// vertical state and fall speed.
				WorldPhysics.GravityData g_data = _worldPhysics_ctrl.GetSurfaceGravityData(_gravity_isFixedDown, _avatarFall_speed, _avatarHead_dir, _avatar_vState);
				bool hasLanded = false;
				
				// process air state
				if (_avatar_vState == AvatarVState.Fall || _avatar_vState == AvatarVState.CliffOff) {

					// A gravity flip in the air inverts the heading, and the heading step below
					// then rotates ten times faster.
					if (g_data.hasFlippedGravity) {
						InvertMoveDirection(_avatar_hState, _avatar_lifeState);
					}


					if (g_data.hasLanded) {
						// process normal gravity state landing

						if (_avatar_lifeState==AvatarLifeState.DyingAir) {
							_feedbackManager.MakeFeedBack(new Vector3(transform.position.x,transform.position.y,-3), Quaternion.identity, FeedBackType.DeathZone);
							StartCoroutine(Die());

						} else {
							_avatar_vState = AvatarVState.Run;
							hasLanded      = true;
							StartAnimRun();
							_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.land);
						}
					}

				}
				

				// process ground state
				if (_avatar_vState == AvatarVState.Run) {

					// Slide wins over jump, and a low ceiling forces a slide even without input.
					// The run clip is chosen from the right multiplier.
					if (input_data.slide || g_data.hasSlideCeiling) {
						isSliding = true;
						_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.floorSlidingNormalStart);
					}
					else if (input_data.jump) {
						JumpOff(_avatar_lifeState);
						_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.jumpOff);
					}
					else if (_speedMultiplierRun_right < 1f)
					{
						_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.runSlime);
					}
					else {
						_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.runNormal);
					}
					
					// hasLanded stops a cliff-off on the landing frame, and the fixed-down flag
					// stops one from starting during another.
					if (g_data.hasCliffedOff && !_gravity_isFixedDown && !hasLanded) {
						StartCoroutine(CliffOffTimer());
						StartAnimJump();
					}
						
				}

				
				// process reverse direction
				bool     tryReverseDirection = HasReverseDirectionInput(input_data); 
				if (_avatar_hState == AvatarHState.Front) {
					if (g_data.hasHitFrontWall || tryReverseDirection)
						InvertMoveDirection(_avatar_hState, _avatar_lifeState);

				} else if (_avatar_hState == AvatarHState.Back) {
					if (g_data.hasHitBackWall || tryReverseDirection)
						InvertMoveDirection(_avatar_hState, _avatar_lifeState);
				}

				
				// process heading 
				if (_avatar_vState != AvatarVState.CliffOff) {
						
					// calc rotation speed dependent on state
					float rotation_speed;

					if (g_data.hasLanded) {
						rotation_speed = _avatarRot_land_speed * frame_deltaTime;

					} else {
						// Air rotation speeds up as the surface gets closer. With an air speed of
						// 5, a distance of 10 and dt 0.02, the Slerp fraction is 0.01. Slerp
						// clamps t to 0..1, so the x10 flip boost can reach an instant snap.
						rotation_speed = _avatarRot_air_speed/g_data.surface_dist * frame_deltaTime;
					}


					if (g_data.hasFlippedGravity) {
						rotation_speed *= FLIP_ROT_MULTI;
					}


					// act rotation
					Quaternion targetRot = Quaternion.Euler(new Vector3(0.0f, 0.0f, g_data.heading_angle));
					_avatar_trans.rotation = Quaternion.Slerp(_avatar_trans.rotation, targetRot, rotation_speed);

				}

					

				// process vertical movement
				if (_avatar_vState == AvatarVState.Run) {
					// adhere to ground

					_avatarFall_speed   = 0.0f;
					// While running, the avatar is pulled along its local down by landing_dist so
					// it stays on the surface.
					_avatar_trans.Translate(Vector3.down * g_data.landing_dist, Space.Self);				
				
				} else if (_avatar_vState == AvatarVState.Fall ||
							_avatar_vState == AvatarVState.JumpOff ||
							_avatar_vState == AvatarVState.CliffOff) {

					_cancelJumpOff = g_data.hasFoundSurface;

					// reset jump at ceiling
					if (g_data.hasHitCeiling && _avatarFall_speed < 0.0f) {
						// A negative fall speed means moving up. Hitting a ceiling then swaps it
						// for a small downward speed of one fifth of the jump speed.
						_avatarFall_speed = _avatarJumpOff_speed/5.0f;
					}
					
					// re-calc fall speed
					_avatarFall_speed = WorldPhysicsPattern.CalcGravityVelocityFramewise(_avatarFall_speed);

					// The vertical speed is also scaled by the right speed multiplier.
					_avatar_trans.Translate(Vector3.down * frame_deltaTime * _avatarFall_speed * _speedMultiplierRun_right, Space.Self);
					SetAnimJumpSpeed(_avatarFall_speed);
				}



				// process forward movement
				if (_avatar_vState == AvatarVState.Run ||
						_avatar_vState == AvatarVState.CliffOff) {

					// adhere to ground

					_avatar_trans.Translate(Vector3.right * frame_deltaTime * _avatarRun_speed * _avatarHead_dir * _speedMultiplierRun_right, Space.Self);					

				} else if (_avatar_vState == AvatarVState.Fall ||
							_avatar_vState == AvatarVState.JumpOff) {

					// fly

					if (g_data.hasHitFrontWall || g_data.hasHitBackWall) {
						// A wall hit in the air re-aims the flight along the facing set by the
						// reversal step above.
						_avatarFlying_dir = _avatar_trans.right * _avatarHead_dir;
					}
					_avatar_trans.Translate(_avatarFlying_dir * frame_deltaTime * _avatarJumpFar_speed * _speedMultiplierRun_right, Space.World);

				}


				// process sidle
				Slide(isSliding);
			}
		}
		
		
		/// <summary>
		/// Reversal input counts only in Run. Left and right keys both toggle direction rather than
		/// pointing to an absolute side.
		/// </summary>
		bool HasReverseDirectionInput(InputContainer input_data)
		{
			// reverse direction
			bool tryReverseDirection = false;
			if (_avatar_vState == AvatarVState.Run) {
				if (input_data.left || input_data.right) {
					tryReverseDirection = true;

				}else if (input_data.hasTouchDown) {
					tryReverseDirection = Vector3.Angle(input_data.swipeInput, -_avatarHead_dir*_avatar_trans.right) < SWIPE_INPUT_THRESH;
				}
			}


			return tryReverseDirection;
		}
		#endregion main update


		#region state control

		/// <summary>
		/// The Dead check stops a second Die, which would pause again and start another respawn
		/// timer.
		/// </summary>
		void CristalDeath()
		{
			// A character already dead does not die again.
			if (_avatar_lifeState == AvatarLifeState.Dead) return;
			switch (_avatar_vState) {
				case AvatarVState.Run:
				case AvatarVState.CliffOff:
				case AvatarVState.JumpOff:
				case AvatarVState.Fall:
					_feedbackManager.MakeFeedBack(new Vector3(transform.position.x,transform.position.y,-3), Quaternion.identity, FeedBackType.DeathZone);
					StartCoroutine(Die());
					break;

				default:;
					return;
			}
		}


		void SpaceDeath()
		{
			Respawn();
		}


		/// <summary>
		/// DyingAir is set first so that InvertMoveDirection cuts the heading to 0.6 and JumpOff
		/// uses 1.2 times the jump speed. ForceRespawnTimer is a fallback after 3 seconds.
		/// </summary>
		void FallToDeath()
		{
			_avatar_lifeState = AvatarLifeState.DyingAir;
			InvertMoveDirection(_avatar_hState, _avatar_lifeState);
			JumpOff(_avatar_lifeState);
			StartAnimDying();
			StartCoroutine(ForceRespawnTimer());
		}



		/// <summary>
		/// StopMovement zeroes the heading. After 0.5 s the death HUD starts, and RespawnTimer
		/// reloads the level after _timeBeforeRespawn.
		/// </summary>
		public override IEnumerator Die()
		{
			_avatar_lifeState = AvatarLifeState.Dead;

			StopMovement();

			StartAnimDead();
			LevelManager.PauseLevel(true);


			yield return new WaitForSeconds(0.5f);
			MenuSlideHud.StartDeadHudAnim();


			StartCoroutine(RespawnTimer());
			
			_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.none);
		}


		/// <summary>
		/// Sets an upward (negative) fall speed only for Alive or DyingAir. JumpOffTimer switches
		/// the state to JumpOff.
		/// </summary>
		void JumpOff(AvatarLifeState lifeState)
		{
			switch (lifeState) {
					case AvatarLifeState.Alive:
						_avatarFall_speed   = - _avatarJumpOff_speed;
						break;

					case AvatarLifeState.DyingAir:
						_avatarFall_speed   = - _avatarJumpOff_speed * 1.2f;
						break;
			}


			StartCoroutine(JumpOffTimer());

			StartAnimJump();
		}


		void StartMovement()
		{
			// direction 
			_avatarHead_dir   = 1.0f;
		}


		void StopMovement()
		{
			// direction 
			_avatarHead_dir   = 0.0f;		
		}


		/// <summary>
		/// The 0.6 reduction checks the _avatar_lifeState field, not the lifeState parameter.
		/// </summary>
		void InvertMoveDirection(AvatarHState hState, AvatarLifeState lifeState)
		{
			switch (hState) {
				case AvatarHState.Front:
					_avatar_hState    = AvatarHState.Back;
					break;

				case AvatarHState.Back:
					_avatar_hState    = AvatarHState.Front;
					break;
			}

			// invert direction 
			_avatarHead_dir *= -1.0f;
			FlipAnimSprite();


			// play sound
			_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.changeDirection);

			// reduce heading speed when dying
			if (_avatar_lifeState == AvatarLifeState.DyingAir)
				_avatarHead_dir *= 0.6f;
		}


		/// <summary>
		/// A height of 3 separates standing (3.3) from sliding (1.3), so each resize, effect and
		/// sound runs only on the change between the two.
		/// </summary>
		void Slide(bool isSliding)
		{
			if (isSliding) {
				if (_avatar_collider.size.y > 3f) {
					_worldPhysics_ctrl.SlideDownTestCenter(true);
					_avatar_collider.size     = new Vector2(1.6f, 1.3f);
					_avatar_collider.center   = new Vector2(0f, -0.7f);
					StartAnimSlide();

					if (null != slidingPfx) {
						slidingPfx.GiveFeedback(transform.position, transform.rotation);
					}
				}
			}

			if (!isSliding) {
				if (_avatar_collider.size.y < 3f) {
					_worldPhysics_ctrl.SlideDownTestCenter(false);
					_avatar_collider.size     = new Vector2(1.6f, 3.3f);
					_avatar_collider.center   = new Vector2(0f, 0.3f);
					StartAnimRun();

					if (null != slidingPfx) {
						slidingPfx.EndFeedback();
					}			
					_soundInterface.PlaySound(CharacterSoundInterface.AudioClips.floorSlidingNormalEnd);
				}
			}
		}


		IEnumerator StartDelayTimer()
		{
			// Disables this component for one second after Start.
			enabled = false;
			yield return new WaitForSeconds(1f);
			enabled = true;
		}


		IEnumerator JumpOffTimer()
		{
			_avatar_vState     = AvatarVState.JumpOff;
			_avatarFlying_dir    = _avatar_trans.right * _avatarHead_dir;

			float _jumpOffTime = JUMP_OFF_TIME;
			do {
				float frame_deltaTime = Time.deltaTime;
				if (WorldPhysicsPattern.CAP_FRAME &&
					frame_deltaTime > WorldPhysicsPattern.MAX_FRAME_TIME) frame_deltaTime = WorldPhysicsPattern.MAX_FRAME_TIME;

				// check if surface has been found
				if (_cancelJumpOff && (_jumpOffTime + 3.0f*frame_deltaTime) < JUMP_OFF_TIME) {
					break;
				}

				yield return new WaitForEndOfFrame();
				// The remaining time is reduced by the uncapped Time.deltaTime.
				_jumpOffTime -= Time.deltaTime;

            } while(_jumpOffTime > 0);

			// Keeps a Run that a landing set during the timer.
			if (_avatar_vState != AvatarVState.Run)  _avatar_vState = AvatarVState.Fall;	
		}


		IEnumerator CliffOffTimer()
		{
			// Cliff-off starts with a small downward speed of the jump speed times 0.1 rather than
			// an upward push.
			_avatarFall_speed  = _avatarJumpOff_speed*JUMP_OFF_TIME;
			_avatar_vState   = AvatarVState.CliffOff;
			_gravity_isFixedDown = true;
			_avatarFlying_dir  = _avatar_trans.right * _avatarHead_dir;
			yield return new WaitForSeconds(CLIFF_OFF_TIME);

			if (_avatar_vState != AvatarVState.Run) _avatar_vState = AvatarVState.Fall;
			_gravity_isFixedDown = false;
		}


		IEnumerator RespawnTimer()
		{
			yield return new WaitForSeconds(_timeBeforeRespawn);
			Respawn();
		}


		IEnumerator ForceRespawnTimer()
		{
			yield return new WaitForSeconds(3f);
			// The forced reload runs only if the avatar is still in DyingAir after 3 seconds.
			if (_avatar_lifeState == AvatarLifeState.DyingAir) {
				StartAnimDead();
				Respawn();
			}
				
		}


		/// <summary>
		/// The first zone entered is latched. Layer 15 toggles A and AB, layer 16 shifts AB to B,
		/// and layer 17 shifts AB to A; any other current terrain stays as it is.
		/// </summary>
		void TerrainShiftIn(GameObject zone)
		{
			if (!_terrainShift_isEntered) _terrainShift_zone = zone;
			if (zone.layer == 15 &&
					!_terrainShift_isEntered) {

				_terrainShift_isEntered = true;
	

				// adjust terrain by current level
				switch (_worldPhysics_ctrl.GetCurrentTerrainLayer()) {
					case WorldPhysics.Terrain.A:
						_worldPhysics_ctrl.ShiftToTerrainLayer(WorldPhysics.Terrain.AB);
						break;

					case WorldPhysics.Terrain.AB:
						_worldPhysics_ctrl.ShiftToTerrainLayer(WorldPhysics.Terrain.A);
						break;
				}
				
			} else if (zone.layer == 16 &&
					!_terrainShift_isEntered) {

				_terrainShift_isEntered = true;
	

				// adjust terrain by current level
				switch (_worldPhysics_ctrl.GetCurrentTerrainLayer()) {
					case WorldPhysics.Terrain.AB:

						_worldPhysics_ctrl.ShiftToTerrainLayer(WorldPhysics.Terrain.B);
						break;
				}


			} else if (zone.layer == 17 &&
						!_terrainShift_isEntered) {

				_terrainShift_isEntered = true;

				// adjust terrain by current level
				switch (_worldPhysics_ctrl.GetCurrentTerrainLayer()) {
					case WorldPhysics.Terrain.AB:
						_worldPhysics_ctrl.ShiftToTerrainLayer(WorldPhysics.Terrain.A);
						break;
				}

			}
		}


		/// <summary>
		/// Leaving a layer 16 zone returns B to AB; leaving layer 15 or 17 only clears the latch.
		/// </summary>
		void TerrainShiftOut(GameObject zone)
		{
			// Only the exit of the zone that was entered clears it.
			if (zone != _terrainShift_zone) return;
			if (zone.layer == 15 &&
					_terrainShift_isEntered) {

				_terrainShift_isEntered = false;

			} else if (zone.layer == 16 &&
						_terrainShift_isEntered) {


				_terrainShift_isEntered = false;
				
				// adjust terrain by current level
				switch (_worldPhysics_ctrl.GetCurrentTerrainLayer()) {
					case WorldPhysics.Terrain.B:
						_worldPhysics_ctrl.ShiftToTerrainLayer(WorldPhysics.Terrain.AB);
						break;
				}

			} else if (zone.layer == 17 &&
						_terrainShift_isEntered) {

				_terrainShift_isEntered = false;

			}
		}
		
		#endregion state control
	}
}
