/*
 * Runs a cannon that can travel between nodes and swing or spin. When a collider on layer 8 enters
 * its trigger, it hands that collider to CharacterControl with its force and camera target, and it
 * plays fire sound and particles when the collider leaves. Motion is a small state machine: Update
 * starts a MoveToPoint or RotateToAngle coroutine when a flag asks, the coroutine sets a check
 * flag on arrival, and CheckNextPoint or CheckNextRotation picks the next target or stops. The
 * component disables itself in Start, the level pause event toggles it, and the coroutines wait
 * while it is disabled.
 */
using UnityEngine;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren.Jumper
{
	#region Cannon
	/// <summary>
	/// The AudioSource actually played is the one on soundObject.
	/// </summary>
	[RequireComponent (typeof (AudioSource))]
	public class Cannon : MonoBehaviour
	{
		private enum Sounds {
			load,
			move,
			fire,
			misfire,
			none
		}
			
		//The force the avatar will get inside the cannon
		public float cannonForce = 100;
		
		//Point where the camera will go when inside cannon
		public Vector3 camPos;
		//Optional objects for pos when the avatar is inside the cannon
		public GameObject camPosObj;
		//Object that will toggle focus in the character
		public GameObject toggleFocus;
		//Optional object to be instantiated on cannon fire
		public GameObject pfxObject;
		//Object that holds the cannon sounds
		public GameObject soundObject;
		
		/*Cannon translation properties*/
		//Checks if the cannon is moving
		public bool translating;
		//Boolean to wait for trigger event to turn translating into true
		public bool waitForTriggerToTranslate;
		
		/* Cannons positions are choosen by 3 params:
		 * 1. startNode -> self explanatory
		 * 2. oscillateTranslation -> will pass through all nodes and back to startNode
		 * 3. translateOnce -> stop after one pass through the nodes
		*/
		//If cannon will oscillate through another points
		public bool oscillateTranslation;
		//If the cannon will stop after one pass through the nodes
		public bool translateOnce = true;
		//Starting node in array
		public int startNode = 0;
		//Array with points that will be visited by cannon
		public Transform[] nodes;
		
		/// <summary>
		/// Units per second toward the next node; also sets MoveToPoint's arrival tolerance.
		/// </summary>
		public float translationVelocity = 0.0f;
		
		/// <summary>
		/// Half-width of the arrival box around a node: |translationVelocity| × frame time / 100.
		/// </summary>
		private float _translationThreshold = 0.1f;
		
		/*Cannon translation properties*/
		
		/*Cannon rotation properties*/
		
		//Checks if the cannon is rotating
		public bool rotating;
		//Boolean to wait for trigger event to one-shot rotate
		public bool waitForTriggerToRotate;
		//If the cannon will rotate back and forth
		public bool oscillateRotation;
		//If the cannon will stop after one rotation
		public bool rotateOnce = false;
		//Angle to rotate (0 == continuous rotation)
		public float rotationAngle = -1f;
		//Speed of manual rotation
		public float rotationSpeed = 1f;
		
		/// <summary>
		/// Tolerance in degrees around the rotation target: |speed| × frame time / 1.5.
		/// </summary>
		private float _rotationThreshold = 1f;
		/// <summary>
		/// True when the next RotateToAngle heads to start + rotationAngle, false when it heads
		/// back to the start angle.
		/// </summary>
		private bool _goToB = true;
		/*Cannon rotation properties*/
		
		//Plays the misfire sound instead of the fire sound
		public bool misfiring = false;

		//AudioClips for every cannon action
		public AudioClip cannonLoading;
		public AudioClip cannonMoving;
		public AudioClip cannonfiring;
		public AudioClip cannonMisfiring;
		
		private CharacterControl _characterControl;
		private AudioSource _audioSource;
		private bool _translating;
		/// <summary>
		/// _currentNode is the node just left and _nextNode the one being approached; _lastNode is
		/// the node before startNode, where a single non-oscillating pass stops.
		/// </summary>
		private int _currentNode;
		private bool _translateOnce;
		private int _nextNode;
		private int _lastNode;
		private bool _checkNextPoint;
		private bool _movingToPoint;
		
		private bool _rotating;
		/// <summary>
		/// Z Euler angle read in Awake, which serves as the rotation's home angle.
		/// </summary>
		private float _startPosition;
		private bool _rotateOnce;
		/// <summary>
		/// Working copy of rotationSpeed whose sign flips after each swing.
		/// </summary>
		private float _rotationSpeed;
		private bool _checkNextRotation;
		private bool _rotateToAngle;
		
		//Avoids cannon sound to be played when inside cannon
		private bool _alreadyInsideCannon;
		/// <summary>
		/// True while the moving clip is set, so repeated move requests do not restart it.
		/// </summary>
		private bool _cannonMoving;
		
		
		//Private PFX
		private ParticleSystem[] _particleSystems;
		/// <summary>
		/// Longest duration among the pfx particle systems; Update hides pfxObject once _time
		/// reaches it.
		/// </summary>
		private float _pfxDuration = 0;
		private float _time = 0;
		
		/// <summary>
		/// Clamps startNode into the node array and picks its neighbours: with 4 nodes and
		/// startNode 7, startNode becomes 3, _nextNode 0 and _lastNode 2. Motion that does not wait
		/// for a trigger is started here, along with its sound.
		/// </summary>
		void Awake()
		{
			//Treat points exceptions
			if(startNode <= 0)
			{
				startNode = 0;
				_nextNode = 1;
				_lastNode = nodes.Length-1;
			} else if(startNode < nodes.Length-1)
			{
				_nextNode = startNode+1;
				_lastNode = startNode-1;
			} else
			{
				startNode = nodes.Length-1;
				_nextNode = 0;
				_lastNode = startNode-1;
			}
			
			_currentNode = startNode;
			
			//Preset on body
			if(translating) {
				// Only translating cannons are snapped onto their start node.
				transform.position = nodes[_currentNode].position;
			}
			
			//Check if auto translations are wanted
			if(translating && !waitForTriggerToTranslate)
			{
				_translating = true;
				_translateOnce = translateOnce;
				_movingToPoint = true;
			}
			
			
			/*Rotation*/
			_startPosition = transform.rotation.eulerAngles.z;
			_rotationSpeed = rotationSpeed;

			//Check if auto rotations are wanted
			if(rotating && !waitForTriggerToRotate)
			{
				_rotating = true;
				_rotateOnce = rotateOnce;
				_rotateToAngle = true;
			}
			
			_audioSource = soundObject.GetComponent<AudioSource>();
			if((translating && !waitForTriggerToTranslate) || (rotating && !waitForTriggerToRotate))
			{
				PlaySound(Sounds.move);
			}
			
			/*PFX*/
			if(camPosObj != null)
			{
				// camPosObj overrides the x and y of camPos; z keeps the inspector value.
				camPos = new Vector3(camPosObj.transform.position.x, camPosObj.transform.position.y, camPos.z);
			}
			
			
			if(pfxObject != null)
			{
				// Inactive children are included.
				_particleSystems = pfxObject.GetComponentsInChildren<ParticleSystem>(true);
				for(int i = 0; i < _particleSystems.Length; ++i)
				{
					if(_pfxDuration < _particleSystems[i].particleSystem.duration)
					{
						_pfxDuration = _particleSystems[i].particleSystem.duration;
					}
				}
			}

			// Paired with the unregister call in OnDestroy.
			LevelManager.RegisterForPauseLevelEvent (OnPauseLevel);
		}
		
		/// <summary>
		/// Muting and disabling here leave the cannon idle, with Update stopped and coroutines
		/// waiting, until OnPauseLevel(false) enables it.
		/// </summary>
		void Start()
		{
			_characterControl = CharacterControlPattern.Instance as CharacterControl;
			_audioSource.mute = true;
			enabled = false;
		}
		
		public void OnTriggerEnter2D(Collider2D c)
		{
			// Only colliders on layer 8 are handled.
			if(c.gameObject.layer == 8)
			{
				// The moving sound starts only when a motion that waits for a trigger is about to
				// begin and the collider was not already inside.
				if(((translating && !_translating && waitForTriggerToTranslate) || (rotating && !_rotating && waitForTriggerToRotate)) && !_alreadyInsideCannon)
				{
					PlaySound(Sounds.move);
				}
				
				if(translating && !_translating && waitForTriggerToTranslate && !_alreadyInsideCannon)
				{
					_translating = true;
					_translateOnce = translateOnce;
					_movingToPoint = true;
				}
				
				if(rotating && !_rotating && waitForTriggerToRotate && !_alreadyInsideCannon)
				{
					_rotating = true;
					_rotateOnce = rotateOnce;
					_rotateToAngle = true;
				}
				
				// Without toggleFocus, Vector3.zero is passed as the focus position.
				if(toggleFocus != null) {
					_characterControl.TouchedCannon(transform, cannonForce, camPos, toggleFocus.transform.position);
				} else {
					_characterControl.TouchedCannon(transform, cannonForce, camPos, Vector3.zero);
				}
				
				// Set after the checks above, so re-entering before leaving does not restart
				// motion or its sound.
				_alreadyInsideCannon = true;
				
				PlaySound(Sounds.load);
			}
		}
		
		public void OnTriggerExit2D(Collider2D c)
		{
			if(c.gameObject.layer == 8)
			{
				_alreadyInsideCannon = false;
				_characterControl.LeftCannon();
				
				if(misfiring) {
					PlaySound(Sounds.misfire);
				} else {
					PlaySound(Sounds.fire);
				}
				
				if(pfxObject != null)
				{
					// Resetting the clock lets Update hide the effect after _pfxDuration seconds.
					_time = 0;
					pfxObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Mutes sound and stops Update while paused; the motion coroutines wait in their enabled
		/// loops until play resumes.
		/// </summary>
		public void OnPauseLevel(bool pause)
		{
			_audioSource.mute = pause;
			enabled = !pause;
		}

		public void OnDestroy()
		{
			LevelManager.UnregisterFromPauseEvent (OnPauseLevel);
		}
		
		void Update()
		{
			// The collider is solid while the character stands and a trigger in any other state.
			gameObject.collider2D.isTrigger = _characterControl.State == CharacterControl.AvatarState.Stand ? false : true;
			// Keeps the sound object's local z equal to the camera's world z.
			soundObject.transform.localPosition = new Vector3(0, 0, CameraGameControlPattern.Instance.transform.position.z);
			
			// Movement needs at least two nodes; each frame handles at most one transition, either
			// an arrival check or the start of the next move.
			if(nodes.Length > 1 && _translating)
			{
				if(_checkNextPoint)
				{
					CheckNextPoint();
					_checkNextPoint = false;
				}
				else if(_movingToPoint)
				{
					StartCoroutine(MoveToPoint());
					_movingToPoint = false;
				}
			}
			
			if(_rotating)
			{
				if(_checkNextRotation)
				{
					CheckNextRotation();
					_checkNextRotation = false;
				}
				else if(_rotateToAngle)
				{
					StartCoroutine(RotateToAngle());
					_rotateToAngle = false;
				}
			}
			
			// Stops the moving clip once every configured motion has ended.
			if(((translating && !_translating && rotating && !_rotating) || (translating && !_translating && !rotating) || (!translating && rotating && !_rotating)) && _audioSource.clip != null)
			{
				PlaySound(Sounds.none);
			}
			
			if(_time < _pfxDuration)
			{
				_time += Time.deltaTime;
			}
			else if(pfxObject != null && pfxObject.activeSelf)
			{
				pfxObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Moves at constant speed along the direction to _nextNode, fixed when the coroutine
		/// starts, stepping by frame time until x and y are both inside the tolerance box, then
		/// flags the arrival for Update.
		/// </summary>
		private System.Collections.IEnumerator MoveToPoint()
		{
			
			Vector3 _movement = (nodes[_nextNode].position - transform.position).normalized * translationVelocity;
			
			_translationThreshold = translationVelocity * Time.deltaTime / 100;
			if(_translationThreshold < 0) _translationThreshold *= -1;
			
			while(transform.position.x < nodes[_nextNode].position.x-_translationThreshold || transform.position.x > nodes[_nextNode].position.x+_translationThreshold || transform.position.y < nodes[_nextNode].position.y-_translationThreshold || transform.position.y > nodes[_nextNode].position.y+_translationThreshold)
			{

				while(!enabled) {
					yield return new WaitForFixedUpdate();
				}
				
				// Snaps onto the node when a step would overshoot: at speed 5 with 0.02 s frames
				// the step is 0.1, so a node 0.05 away is reached directly, and the box reaches
				// 0.001 on each side.
				if(_movement.magnitude * Time.deltaTime > (nodes[_nextNode].position - transform.position).magnitude)
				{
					transform.position = nodes[_nextNode].position;
				}
				else {
					transform.position += _movement * Time.deltaTime;
				}
				
				_translationThreshold = translationVelocity * Time.deltaTime / 100;
				if(_translationThreshold < 0) _translationThreshold *= -1;
				
				yield return new WaitForEndOfFrame();
			}
			
			_checkNextPoint = true;
		}
		
		/// <summary>
		/// Stops a single pass when the node just reached is startNode (oscillating) or _lastNode
		/// (not oscillating); otherwise it advances cyclically and wraps past the last index. With
		/// 4 nodes starting at 0, a non-oscillating pass stops at 3, while an oscillating one goes
		/// on from 3 to 0 and stops there.
		/// </summary>
		private void CheckNextPoint()
		{
			//Treat list
			if(_translating)
			{
				if(oscillateTranslation && _translateOnce && _nextNode == startNode || !oscillateTranslation && _translateOnce && _nextNode == _lastNode)
				{
					_translating = false;
				}
				else if(_currentNode < nodes.Length-2)
				{
					_currentNode++;
					_nextNode = _currentNode+1;
					_movingToPoint = true;
				}
				else if(_currentNode < nodes.Length-1)
				{
					_currentNode++;
					_nextNode = 0;
					_movingToPoint = true;
				}
				else
				{
					_currentNode = 0;
					_nextNode = 1;
					_movingToPoint = true;
				}
			}
		}
		
		private void CheckNextRotation()
		{
			if(_rotating)
			{
				// A single non-oscillating rotation always stops after one swing; an oscillating
				// one stops only when the angle equals the start exactly.
				if(oscillateRotation && _rotateOnce && transform.rotation.eulerAngles.z == _startPosition || !oscillateRotation && _rotateOnce)
				{
					_rotating = false;
				} else {
					
					_rotateToAngle = true;
				}
			}
		}
		
		/// <summary>
		/// Turns by _rotationSpeed degrees per second until the z angle is within the tolerance of
		/// the target, then snaps to it. The direction comes only from the speed's sign: start 10,
		/// angle -45 and a positive speed give target 325, reached by increasing the angle through
		/// 315°.
		/// </summary>
		private System.Collections.IEnumerator RotateToAngle()
		{
			float _bPos;
				
			if(_goToB && rotationAngle != 0)
			{
				// Wraps the target into 0–360: start 300 with angle 90 gives 30, and start 10 with
				// angle -45 gives 325.
				if(rotationAngle > 0 && rotationAngle + _startPosition > 360)
				{
					_bPos = (_startPosition - 360) + rotationAngle;
				} else if(rotationAngle + _startPosition < 0) {
					_bPos = (_startPosition + 360) + rotationAngle;
				} else {
					_bPos = _startPosition + rotationAngle;
				}
			} else {
				_bPos = _startPosition;
			}

			_rotationThreshold = _rotationSpeed * Time.deltaTime / 1.5f;
			if(_rotationThreshold < 0) _rotationThreshold *= -1;
			
			// One step taken before the loop moves the angle off the target, so a target equal to
			// the start (a full turn) is not met at once.
			transform.Rotate(Vector3.forward * Time.deltaTime * _rotationSpeed);
				
			_rotationThreshold = _rotationSpeed * Time.deltaTime / 1.5f;
			if(_rotationThreshold < 0) _rotationThreshold *= -1;
			
			yield return new WaitForEndOfFrame();
			
			// The window wraps at 0/360: target 0.5 with tolerance 1.2 gives min 359.3 and max
			// 1.7.
			float min = _bPos - _rotationThreshold;
			if(min < 0) min += 360;
			
			float max = _bPos + _rotationThreshold;
			if(max >= 360) max -= 360;
			
			// The first clause covers targets away from 0/360, where being outside means below min
			// or above max; the second covers targets near the wrap, where min exceeds max and
			// being outside means lying between them.
			while((transform.rotation.eulerAngles.z < min || transform.rotation.eulerAngles.z > max) && (_bPos < 360 - _rotationThreshold && _bPos > 0 + _rotationThreshold) || (transform.rotation.eulerAngles.z < min && transform.rotation.eulerAngles.z > max && (_bPos > 360 - _rotationThreshold || _bPos < 0 + _rotationThreshold)))
			{
				yield return new WaitForEndOfFrame();
				
				while(!enabled) {
					yield return new WaitForFixedUpdate();
				}

				transform.Rotate(Vector3.forward * Time.deltaTime * _rotationSpeed);
				
				_rotationThreshold = _rotationSpeed * Time.deltaTime / 1.5f;
				if(_rotationThreshold < 0) _rotationThreshold *= -1;
				
				min = _bPos - _rotationThreshold;
				if(min < 0) min += 360;
				
				max = _bPos + _rotationThreshold;
				if(max >= 360) max -= 360;
			}
			
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, _bPos));
			
			if(rotationAngle != 0)
			{
				// After each swing the target and direction flip, so the next call returns to the
				// start angle.
				_goToB = !_goToB;
				_rotationSpeed = -_rotationSpeed;
			}
			
			// With rotationAngle 0 and no rotateOnce the target is the start, so each full turn
			// starts the next one at once.
			if(rotationAngle == 0 && !rotateOnce) {
				_rotateToAngle = true;
			} else {
				_checkNextRotation = true;
			}
		}		
		
		private void PlaySound(Sounds _sound)
		{
			// Nothing plays when global sound is off or no source was found, and in that case the
			// moving flag is never set.
			if(AudioManager.SoundOn && _audioSource != null)
			{
				switch(_sound)
				{
				case Sounds.fire:
					if(cannonfiring != null)
					{
						_audioSource.PlayOneShot(cannonfiring);
					}
					break;
				case Sounds.load:
					if(cannonLoading != null)
					{
						_audioSource.PlayOneShot(cannonLoading);
					}
					break;
				case Sounds.misfire:
					if(cannonMisfiring != null)
					{
						_audioSource.PlayOneShot(cannonMisfiring);
					}
					break;
				case Sounds.move:
					if(!_cannonMoving)
					{
						// The clip is assigned even if null, and the flag is set whether or not
						// anything played.
						_cannonMoving = true;
						//Configure sound track
						_audioSource.clip = cannonMoving;
						if(_audioSource.clip != null)
						{
							_audioSource.Play();
						}
					}
					break;
				case Sounds.none:
					_cannonMoving = false;
					//Destroy sound track
					_audioSource.clip = null;
					_audioSource.Stop();
					break;
				}
			}
		}
	}
	#endregion
}
