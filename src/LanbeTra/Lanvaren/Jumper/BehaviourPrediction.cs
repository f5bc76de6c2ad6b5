/*
 * Simulates the character's flight ahead of time by stepping a hidden child object through fixed
 * time steps, in a timed jump at capped speed and a gravity fall, and asking WorldPhysics for
 * collisions at each step. GetFramesUntilCollision runs this at once and returns the step count up
 * to the first hit that is not deadly. The GetPredictedPositions coroutine instead lays a chain of
 * marker objects along the path, bouncing on hits, and passes them to ForceVisualization at the
 * end. Both write the same fields, so calling one while the coroutine waits at its yield changes
 * the state it resumes with.
 */
using UnityEngine;
using System.Collections;

namespace LanbeTra.Lanvaren.Jumper
{
	#region BehaviourPrediction
	/// <summary>
	/// Reached through the static Instance, which Awake points at the most recently awakened
	/// component.
	/// </summary>
	public class BehaviourPrediction : MonoBehaviour
	{
		//Private variables
		private const int PRECHECK_STEPS = 5;
		/// <summary>
		/// This block of tuning values is copied from PropertyCenter in Start; before Start runs
		/// they are all zero.
		/// </summary>
		private float _jumpThreshold;
		private float _characterMaxFallSpeed;
		private float _gravityMultiplier;
		private float _jumpMultiplier;
		private float _characterMaxJumpSpeed;
		private float _jumpDuration;
		private float _bounceMultiplier;
		private float _predictionPointsInterval;
		private float _collisionRadius;
		private float _predictionPointsTimeLimit;
		/// <summary>
		/// Z angle in degrees given to each marker so that its local up axis points along the
		/// velocity at that step.
		/// </summary>
		private float _predictionRotation;
		private PropertyCenter _properties;
		private WorldPhysics _worldPhysics;
		/// <summary>
		/// Latest collision query result; the coroutine's jump loop reads its surface normal before
		/// that step's own query, so the previous step's normal decides the reflection.
		/// </summary>
		private WorldPhysics.InputCollisionData inputData;
		/// <summary>
		/// False until the coroutine's first jump of a run; every later jump in that run scales the
		/// velocity by the bounce multiplier first.
		/// </summary>
		private bool _bounce = false;
		/// <summary>
		/// Makes the coroutine's jump loop skip marker placement on its first step; reset to false
		/// after each jump.
		/// </summary>
		private bool _loopInJump = false;
		private GameObject _predictionObject;
		private Vector2 _predictionTranslation = Vector2.zero;
		/// <summary>
		/// Phase the coroutine simulates next: Fall after a jump's duration runs out, Jump again
		/// after a non-sticky hit once at least two markers exist.
		/// </summary>
		private predictionMovingState _mState = predictionMovingState.Jump;
		/// <summary>
		/// Seconds of the current jump still to simulate, reduced by one fixed step per iteration.
		/// </summary>
		private float _jumpDrtn = 0;
		private Vector3 _tempPredictionTranslationV3 = Vector3.zero;
		/// <summary>
		/// Index of the next marker to fill; forcing it to the last index ends the coroutine loop
		/// once that marker is placed.
		/// </summary>
		private int _currentPosition = 0;
		/// <summary>
		/// Simulated seconds since the last marker was placed, compared against the points time
		/// limit.
		/// </summary>
		private float _positionCount = 0;
		/// <summary>
		/// Index of the first marker to hide after an early stop; 0 means no early stop happened.
		/// </summary>
		private int _stopPrediction = 0;
		private bool _predicting = false;

		public enum predictionMovingState
		{
			Stand,
			Fall,
			Jump,
		}

		#region Singleton implementation

		//Singleton instance
		private static BehaviourPrediction _instance = null;

		//Singleton access to BehaviourPrediction component
		public static BehaviourPrediction Instance {
			get {
				return _instance;
			}
		}

		#endregion

		#region MonoBehaviour

		void Awake()
		{
			//Singleton assignment
			_instance = this;

			// The probe: its transform holds the simulated position and both methods move it with
			// Translate; no renderer is added to it here.
			_predictionObject = new GameObject("PredictionObject");
			_predictionObject.transform.SetParent(this.transform);
		}

		void Start()
		{
			//Get configuration data
			_properties = PropertyCenterPattern.Instance as PropertyCenter;
			_jumpThreshold = _properties.jumpThreshold;
			_characterMaxFallSpeed = _properties.characterMaxFallSpeed;
			_gravityMultiplier = _properties.gravityMultiplier;
			_jumpMultiplier = _properties.jumpMultiplier;
			_characterMaxJumpSpeed = _properties.maxJumpSpeed;
			_jumpDuration = _properties.jumpDuration;
			_bounceMultiplier = _properties.bounceMultiplier;
			_predictionPointsInterval = _properties.predictionPointsInterval;
			_collisionRadius = _properties.collisionRadius;
			_predictionPointsTimeLimit = _properties.predictionPointsTimeLimit;

			//Store world physics instance
			_worldPhysics = WorldPhysicsPattern.Instance as WorldPhysics;

			//Set-up collider
			_predictionObject.AddComponent<Rigidbody2D>().fixedAngle = true;
			// Being kinematic with a fixed angle, the body is not pushed or turned by physics, so
			// only the Translate calls move the probe.
			_predictionObject.GetComponent<Rigidbody2D>().isKinematic = true;
		}

		#endregion
				
		//Determines possible collisions in the player-controlled part of the prediction
		public int GetFramesUntilCollision(Vector2 p_Force, int p_MaxCount, out Vector2 r_PredictionSurfaceNorm, out bool r_Sticky, predictionMovingState p_MovingState)
		{
			//Local variables
			int _predictionLengthCounter;
			// Starts from the character's position with p_Force as velocity, in the phase given by
			// p_MovingState, and counts fixed steps until a collider that is not deadly is hit;
			// deadly hits are passed through. A p_MaxCount of 0 means no limit. The limit is only
			// checked between phases and fall steps, so a jump always runs to its end, even past
			// p_MaxCount. The out values carry the last surface normal and sticky flag read.
			_predictionLengthCounter = 0;

			//Initialization
			_tempPredictionTranslationV3 = new Vector3(0,0,0);
			_bounce = false;
			inputData = new WorldPhysics.InputCollisionData();
			Vector2 frameTranslation = Vector2.zero;
			// The simulated velocity in units per second; each step moves the probe by it times
			// the step length.
			_predictionTranslation = p_Force;
			r_PredictionSurfaceNorm = Vector2.zero;
			r_Sticky = false;
			_predictionObject.transform.position = CharacterControlPattern.Instance.gameObject.transform.position;

			//Prediction loop for x steps
			while(_predictionLengthCounter < p_MaxCount || p_MaxCount == 0)
			{
				switch(p_MovingState)
				{
					#region Fall prediction
					// Each fall step adds gravity for one fixed step times the multiplier, clamps
					// the speed to the fall cap, checks for a hit, then moves.
					case predictionMovingState.Fall:
						//Handle falling
						_predictionTranslation += Physics2D.gravity * Time.fixedDeltaTime * _gravityMultiplier;
						
						//Limit speed when falling
						if(Mathf.Sqrt(_predictionTranslation.sqrMagnitude) > _characterMaxFallSpeed)
						{
							// The clamp keeps the direction and cuts the length to the cap: with a
							// cap of 15, a velocity of (0, -20) becomes (0, -15).
							_predictionTranslation.Normalize();
							_predictionTranslation *= _characterMaxFallSpeed;
						}
						
						// The third argument is true on every fifth step (count 0, 5, 10, …),
						// since PRECHECK_STEPS is 5, and false otherwise.
						inputData = _worldPhysics.CheckCollisionForInput(_predictionTranslation, _predictionObject.transform.position, _predictionLengthCounter % PRECHECK_STEPS == 0, true, frameTranslation);
						
						r_PredictionSurfaceNorm = inputData.surface_norm;
						r_Sticky = inputData.stickyLayer;
						
						//Return _predictionLengthCounter if a collider has been hit.
						if(inputData.hasHitSomething && _predictionLengthCounter > 0 && !inputData.hasHitDeath)
						{
						    // A hit on step 0 is not returned, so a fall that starts touching a
						    // surface still moves at least once.
						    return _predictionLengthCounter;
						}
						
						//Else
						//Move player
						_predictionObject.transform.Translate(_predictionTranslation * Time.fixedDeltaTime);
						
						//Update to next context
						_predictionLengthCounter++;
					break;
					#endregion
					#region Jump prediction
					case predictionMovingState.Jump:
						// Each jump phase lasts _jumpDuration seconds of simulated time.
						_jumpDrtn = _jumpDuration;
						
						//Limit speed when jumping
						if(Mathf.Sqrt(_predictionTranslation.sqrMagnitude) > _characterMaxJumpSpeed * _jumpMultiplier)
						{
							// Example: a maximum jump speed of 10 and a multiplier of 1.5 give a
							// cap of 15, so a velocity of (12, 16), length 20, becomes (9, 12).
							_predictionTranslation.Normalize();
							_predictionTranslation *= _characterMaxJumpSpeed * _jumpMultiplier;
						}
						
						//During jump
						do
						{
							inputData = _worldPhysics.CheckCollisionForInput(_predictionTranslation, _predictionObject.transform.position, _predictionLengthCounter % PRECHECK_STEPS == 0, true, frameTranslation);
							r_PredictionSurfaceNorm = inputData.surface_norm;
							
							//Reset translation if the norm is against the direction and cast a new ray
							if(_predictionLengthCounter == 0)
							{
								// An angle above 90° means the velocity points into the surface,
								// so on the first step it is mirrored off the normal before
								// moving.
								if(Vector3.Angle(_predictionTranslation, inputData.surface_norm) > 90f)
								{
									_tempPredictionTranslationV3 = Vector3.Reflect(new Vector3(_predictionTranslation.x, _predictionTranslation.y, 0f), inputData.surface_norm);
									_predictionTranslation = new Vector2(_tempPredictionTranslationV3.x, _tempPredictionTranslationV3.y);
								}
								
								inputData = _worldPhysics.CheckCollisionForInput(_predictionTranslation, _predictionObject.transform.position, _predictionLengthCounter % PRECHECK_STEPS == 0, true, frameTranslation);
								r_PredictionSurfaceNorm = inputData.surface_norm;
								
								//Check for diagonal collider input
								if(inputData.hasHitSomething && Vector3.Angle(_predictionTranslation, inputData.surface_norm) > 90f)
								{
									// If the mirrored velocity still points into a surface it hit,
									// p_Force itself is mirrored off that new normal instead.
									_tempPredictionTranslationV3 = Vector3.Reflect(new Vector3(p_Force.x, p_Force.y, 0f), inputData.surface_norm);
									_predictionTranslation = new Vector2(_tempPredictionTranslationV3.x, _tempPredictionTranslationV3.y);
								}
								
							}
							else {
								//Return _predictionLengthCounter if a collider has been hit.
								if(inputData.hasHitSomething && !inputData.hasHitDeath)
								{
									// During a jump, r_Sticky is set only here; fall steps set it
									// on every query.
									r_Sticky = inputData.stickyLayer;
						    		return _predictionLengthCounter;
								}
							}
							
							//Move player
							if(_jumpDrtn < Time.fixedDeltaTime && _jumpDrtn > 0)
							{
								// The last step of a jump moves only by the time left, so the
								// distance matches the duration: 0.05 s with 0.02 s steps moves
								// for 0.02, 0.02 and 0.01 s.
								_predictionObject.transform.Translate(_predictionTranslation * _jumpDrtn);
							}
							else
							{
								_predictionObject.transform.Translate(_predictionTranslation * Time.fixedDeltaTime);
							}
							_jumpDrtn -= Time.fixedDeltaTime;
							
							//Update to next context
							_predictionLengthCounter++;
						}
						while(_jumpDrtn > 0);
						
						_loopInJump = false;

						//If jump concludes without collision, start falling downwards.
						p_MovingState = predictionMovingState.Fall;
						// The next while pass takes the Fall case, so one call simulates at most
						// one jump.
						break;
					#endregion
				}
			}

			// Reached only when p_MaxCount ends the loop without a hit.
			return _predictionLengthCounter;
		}

		//Determines the movement-curve of the character for an input
		public IEnumerator GetPredictedPositions(InputContainer _input_data, GameObject[] _predictionPositions, bool _deathPredicted, int _invisiblePredictions, bool jump)
		{
			// Each outer pass queries collisions, may end the run, places a marker if the probe is
			// far enough or late enough since the last one, then simulates one fall step or a
			// whole jump that places its own markers. Hits on non-sticky colliders start a new,
			// bounce-damped jump. Sticky or deadly hits, low speed or the time limit end the run
			// once two markers exist. The _deathPredicted argument is only a local start value;
			// the result goes to ForceVisualization.
			int _predictionLengthCounter = 0;
			
			//Local variables
			_predicting = true;
			_currentPosition = 0;
			_positionCount = 0;
			_stopPrediction = 0;
			// The initial velocity is the swipe scaled by the jump multiplier; a swipe of (2, 4)
			// with multiplier 3 starts at (6, 12).
			_predictionTranslation = _input_data.swipeInput * _properties.jumpMultiplier;
			_deathPredicted = false;
			_mState = predictionMovingState.Jump;
			_bounce = false;

			int calcStepCounter = 0;

			Vector2 frameTranslation = Vector2.zero;
			
			//Initialization of prediction
			_predictionObject.transform.position = (CharacterControlPattern.Instance as CharacterControl).AvatarTrans.position;
			// Swipes no faster than the threshold, and calls with jump true, hide every marker
			// instead of simulating.
			if(Mathf.Sqrt(_predictionTranslation.sqrMagnitude) > _jumpThreshold && !jump)
			{
				// Early stops set the index to the last slot, so one more marker is placed before
				// this loop ends.
				while(_currentPosition < _predictionPositions.Length)
				{
					_predictionLengthCounter++;
					//Called for collision detection and surface normal determination
					inputData = _worldPhysics.CheckCollisionForInput(_predictionTranslation, _predictionObject.transform.position, calcStepCounter % PRECHECK_STEPS == 0, true, frameTranslation);
					calcStepCounter++;
					
					//Stop prediction if collided with sticky or deadly collider
					if(inputData.stickyLayer || inputData.hasHitDeath)
					{
						// Sticky or deadly hits end the run only after two markers are placed;
						// earlier ones are not acted on here.
						if(_currentPosition > 1)
						{
							if(inputData.hasHitDeath)
							{
								_deathPredicted = true;
							}
							// Only the first stop is recorded, so later checks in the same run
							// keep the earliest index.
							if(_stopPrediction == 0) {
								_stopPrediction = _currentPosition;
							}
							_currentPosition = _predictionPositions.Length - 1;
						}
					}
					//Otherwise keep normal calculation going and jump again on a hit
					else {
						// A non-sticky hit makes the next switch simulate a fresh jump from the
						// current velocity, which the jump loop mirrors off the surface normal.
						if(inputData.hasHitSomething && _currentPosition > 1)
						{
							_mState = predictionMovingState.Jump;
						}
					}
					
					
					// Stops when the speed is no higher than the threshold, or at most 1 when the
					// threshold is 0, outside the Fall phase, once two markers exist.
					if((Mathf.Sqrt(_predictionTranslation.sqrMagnitude) <= _jumpThreshold  && _mState != predictionMovingState.Fall) || (_jumpThreshold == 0 && Mathf.Sqrt(_predictionTranslation.sqrMagnitude) <= 1 && _mState != predictionMovingState.Fall))
					{
						if(_currentPosition > 1)
						{
							if(_stopPrediction == 0) {
								_stopPrediction = _currentPosition;
							}
							_currentPosition = _predictionPositions.Length - 1;
						}
					}
					
					//Always assign the position into the first steampoint
					if(_currentPosition == 0)
					{
						// Marker 0 always takes the start position; it is shown only when no
						// invisible markers were requested.
						_predictionPositions[_currentPosition].transform.position = _predictionObject.transform.position;
						
						// The angle from up to the velocity lies in 0–180; a negative cross z
						// means the velocity leans right, so it becomes 360 minus that. Example:
						// velocity (1, 0) gives 90 and cross z -1, so the marker gets 270, which
						// turns its up axis to the right.
						_predictionRotation = Vector2.Angle(Vector2.up, _predictionTranslation);
						if(Vector3.Cross(Vector2.up, _predictionTranslation).z < 0) _predictionRotation = 360 - _predictionRotation;
						_predictionPositions[_currentPosition].transform.rotation = Quaternion.Euler(new Vector3(0, 0, _predictionRotation));
						
						if(_invisiblePredictions == 0)
						{
							_predictionPositions[_currentPosition].SetActive(true);
						} else
						{
							_predictionPositions[_currentPosition].SetActive(false);
						}
						_currentPosition++;
						
					}
					else
					{
						//When enough distance is there to the last streampoint
						//Or when a timelimit is reached, mark the spot as a stream-point
						if((_predictionObject.transform.position - _predictionPositions[_currentPosition - 1].transform.position).magnitude >= _predictionPointsInterval || _positionCount > _predictionPointsTimeLimit)
						{
							//Assign into steampoint
							if(_currentPosition < _predictionPositions.Length)
							{
								// Markers at indices below _invisiblePredictions are moved and
								// turned here but hidden.
								_predictionPositions[_currentPosition].transform.position = _predictionObject.transform.position;
								
								_predictionRotation = Vector2.Angle(Vector2.up, _predictionTranslation);
								if(Vector3.Cross(Vector2.up, _predictionTranslation).z < 0) _predictionRotation = 360 - _predictionRotation;
								_predictionPositions[_currentPosition].transform.rotation = Quaternion.Euler(new Vector3(0, 0, _predictionRotation));
								
								//If the next point is a real point, not invincible
								if(_currentPosition >= _invisiblePredictions) {
									_predictionPositions[_currentPosition].SetActive(true);
								} else {
									_predictionPositions[_currentPosition].SetActive(false);
								}
								
								_currentPosition++;
								_positionCount = 0;
							}
						}
						else {
							//Break into next stage if time limit is reached
							if(_positionCount > _predictionPointsTimeLimit && _currentPosition > 1)
							{
								if(_stopPrediction == 0) {
									_stopPrediction = _currentPosition;
								}
								_currentPosition = _predictionPositions.Length - 1;
							} else
							{
								// The counter grows by the simulated step, as in the jump loop.
								_positionCount += Time.fixedDeltaTime;
							}
						}
					}
					
					//Prediction-movement calculation
					switch(_mState)
					{
						#region Fall prediction
						// One fall step: gravity for one fixed step times the multiplier, a clamp
						// to the fall cap, then a move; the next outer pass checks for collisions.
						case predictionMovingState.Fall:
							//Handle falling
							_predictionTranslation += Physics2D.gravity * Time.fixedDeltaTime * _gravityMultiplier;
							
							//Limit speed when falling
							if(Mathf.Sqrt(_predictionTranslation.sqrMagnitude) > _characterMaxFallSpeed)
							{
								_predictionTranslation.Normalize();
								_predictionTranslation *= _characterMaxFallSpeed;
							}
							
							//Move player
							_predictionObject.transform.Translate(_predictionTranslation * Time.fixedDeltaTime);
							
							break;
						#endregion
						#region Jump prediction
						case predictionMovingState.Jump:
							
							//Bounce condition from previous cycle
							if(!_bounce) {
								// The first jump of a run keeps its speed; each later one follows
								// a hit and is scaled by _bounceMultiplier before the jump cap
								// applies.
								_bounce = true;
							} else {
								//Limit maximum expectable jump speed when bouncing
								_predictionTranslation *= _bounceMultiplier;
							}
							
							_jumpDrtn = _jumpDuration;
							
							//Limit speed when jumping
							if(Mathf.Sqrt(_predictionTranslation.sqrMagnitude) > _characterMaxJumpSpeed * _jumpMultiplier)
							{
								_predictionTranslation.Normalize();
								_predictionTranslation *= _characterMaxJumpSpeed * _jumpMultiplier;
							}
							
							//During jump
							do
							{
								//Reset translation if the norm is against the direction and cast a new ray
								if(Vector3.Angle(_predictionTranslation, inputData.surface_norm) > 90f)
								{
									// The normal used here comes from the previous query, so a
									// velocity pointing into the surface just hit is mirrored
									// before this step's query.
									_tempPredictionTranslationV3 = Vector3.Reflect(new Vector3(_predictionTranslation.x, _predictionTranslation.y, 0f), inputData.surface_norm);
									_predictionTranslation = new Vector2(_tempPredictionTranslationV3.x, _tempPredictionTranslationV3.y);
								}
								
								// Unlike the outer query, both flags are false on every step of
								// this jump loop.
								inputData = _worldPhysics.CheckCollisionForInput(_predictionTranslation, _predictionObject.transform.position, false, false, frameTranslation);
								
								//Check for diagonal collider input
								if(inputData.hasHitSomething && Vector3.Angle(_predictionTranslation, inputData.surface_norm) > 90f)
								{
									// Mirrors the raw swipe, without the jump multiplier or bounce
									// scaling, off the new normal; this becomes the jump's
									// velocity.
									_tempPredictionTranslationV3 = Vector3.Reflect(new Vector3(_input_data.swipeInput.x, _input_data.swipeInput.y, 0f), inputData.surface_norm);
									_predictionTranslation = new Vector2(_tempPredictionTranslationV3.x, _tempPredictionTranslationV3.y);
								}
								
								//Move player
								if(_jumpDrtn < Time.fixedDeltaTime && _jumpDrtn > 0)
								{
									_predictionObject.transform.Translate(_predictionTranslation * _jumpDrtn);
								}
								else
								{
									_predictionObject.transform.Translate(_predictionTranslation * Time.fixedDeltaTime);
								}
								_jumpDrtn -= Time.fixedDeltaTime;
								
								//Skip first translation
								if(!_loopInJump) {
									_loopInJump = true;
								} else {
									//When enough distance is there to the last streampoint and a streampoint is left
									if(((_predictionObject.transform.position - _predictionPositions[_currentPosition - 1].transform.position).magnitude >= _predictionPointsInterval || _positionCount > _predictionPointsTimeLimit) && _currentPosition < _predictionPositions.Length)
									{
										//Assign into steampoint
										if(_currentPosition >= _invisiblePredictions)
										{
											// Slots below _invisiblePredictions are used up
											// without being moved; later ones take position and
											// rotation as in the outer loop.
											_predictionPositions[_currentPosition].transform.position = _predictionObject.transform.position;
											
											_predictionRotation = Vector2.Angle(Vector2.up, _predictionTranslation);
											if(Vector3.Cross(Vector2.up, _predictionTranslation).z < 0) _predictionRotation = 360 - _predictionRotation;
											_predictionPositions[_currentPosition].transform.rotation = Quaternion.Euler(new Vector3(0, 0, _predictionRotation));
											
											_predictionPositions[_currentPosition].SetActive(true);
										} else {
											_predictionPositions[_currentPosition].SetActive(false);
										}
										_currentPosition++;
										_positionCount = 0;
									}
									else {
										//Break into next stage if time limit is reached
										if(_positionCount > _predictionPointsTimeLimit && _currentPosition > 1)
										{
											if(_stopPrediction == 0) {
												_stopPrediction = _currentPosition;
											}
											_currentPosition = _predictionPositions.Length - 1;
										} else
										{
											// No marker on this step: add one fixed step to the
											// time since the last marker.
											_positionCount += Time.fixedDeltaTime;
										}
									}
								}
							}
							while(_jumpDrtn > 0);
							
							_loopInJump = false;
							
							//If jump concludes without collision, start falling downwards.
							_mState = predictionMovingState.Fall;
							break;
						#endregion
					}

					// The counter counts outer passes only; after 51 of them the coroutine waits
					// for the next fixed update, spreading a long prediction across frames.
					if(_predictionLengthCounter > 50 && !jump)
					{
						_predictionLengthCounter = 0;
						yield return new WaitForFixedUpdate();
					}
				}
				
				//Disable non-available prediction objects
				if(_stopPrediction != 0) {
					// Hides every slot from the first stop index to the end, including the marker
					// placed after the stop.
					for(int i = _stopPrediction; i < _currentPosition; ++i)
					{
						_predictionPositions[i].SetActive(false);
					}
				}
			}
			else {
				//Disable all
				for(int i = 0; i < _predictionPositions.Length; ++i)
				{
					_predictionPositions[i].SetActive(false);
				}
			}
			_predicting = false;
            // Hands the markers and the death flag to ForceVisualization, whether the simulation
            // ran or was skipped.
            ForceVisualization.Instance.UpdatePredictionCurve(_predictionPositions, _deathPredicted);
		}
	}
	#endregion
}
