/*
 * Moves and/or rotates an object: translation runs forward around a loop of node transforms, and
 * rotation swings the z angle between a start angle and start plus rotationAngle. Each motion is a
 * coroutine that advances one step per fixed-update wait and starts a new copy of itself for the
 * next leg. Motion starts in Awake when waitForTrigger is false, otherwise on ToggleComponent; a
 * call while already moving arms a stop at the end of the current run. The enabled flag acts as a
 * pause gate: Awake clears it, the pause event toggles it, and the coroutines wait while it is
 * off. An optional looping sound plays while either motion runs.
 */
using System.Collections;
using UnityEngine;

namespace LanbeTra.Lanvaren
{
	[RequireComponent(typeof(AudioSource))]
	public class MovingTerrain : MonoBehaviour, IToggableObject {
		public bool playSound = false;
		public AudioClip grindingSound;

		public bool waitForTrigger = true;
		public bool translating = false;
		public bool oscillateTranslation = false;
		public bool translateOnce = true;
		public int startNode = 0;
		public Transform[] nodes;
		public float[] stopTimers;
		public float[] translationVelocities;
		/// <summary>
		/// Recomputed at each step as a tenth of the distance moved per frame.
		/// </summary>
		private float _translationThreshold = 0.1f;

		public bool rotating = false;
		public bool oscillateRotation = false;
		public bool rotateOnce = false;
		public float waitAtA = 0f;
		public float waitAtB = 0f;
		public float rotationAngle = 0f;
		public float rotationSpeedA = 1f;
		public float rotationSpeedB = 1f;
		/// <summary>
		/// Recomputed at each step as the per-frame angle step divided by 1.5.
		/// </summary>
		private float _rotationThreshold = 1f;


		private Vector3 _movement = Vector3.zero;
		private AudioSource _audioSource;

		private bool _translating = false;
		/// <summary>
		/// True while heading from the start angle toward start plus rotationAngle.
		/// </summary>
		private bool _goToB = true;
		private int _currentNode = 0;
		private bool _translateOnce = false;
		private int _nextNode = 1;
		/// <summary>
		/// The node before the start in the loop; with translateOnce and no oscillation the run
		/// ends on arriving there.
		/// </summary>
		private int _lastNode = 0;
		private float _velocity;
		private float _tmr;
		private bool _rotating = false;
		private float _startPosition;
		private bool _rotateOnce = false;
		private float _bPos;
		private float _rotationSpeed;
		private float _rotTmr;

		void Awake() {
			Init();
			if(!waitForTrigger) {
				if(playSound && AudioManager.SoundOn) {
					_audioSource.Play();
				}
				if(translating) {
					_translating = true;
					_translateOnce = translateOnce;
					StartCoroutine(MoveToNextPoint());
				}
				if(rotating) {
					_rotating = true;
					_rotateOnce = rotateOnce;
					StartCoroutine(RotateToNextAngle());
				}
			}
			// Started coroutines sit in their wait loops until the unpause event enables the
			// component.
			this.enabled = false;

			UI.LevelManager.RegisterForPauseLevelEvent(this.OnPauseLevel);
		}

		private void Init() {
			// Set up once, so Init run again by ToggleComponent leaves the mute to the pause event.
			if(playSound && AudioManager.SoundOn && _audioSource == null) {
				_audioSource = gameObject.audio;

				if(_audioSource == null) {
					_audioSource = gameObject.AddComponent<AudioSource>();
				}

				_audioSource.playOnAwake = false;
				_audioSource.loop = true;
				_audioSource.clip = grindingSound;
				_audioSource.mute = true;
			}

			// Fewer than two nodes turns translation off for good, since the public flag itself is
			// cleared.
			if(translating && nodes.Length <= 1) {
				translating = false;
			}

			if(translating) {
				// With 4 nodes: start 0 gives next 1 and last 3; start 2 gives next 3 and last 1;
				// start 5 is clamped to 3, giving next 0 and last 2.
				if(startNode <= 0) {
					startNode = 0;
					_nextNode = 1;
					_lastNode = nodes.Length - 1;
				}
				else if(startNode < nodes.Length - 1) {
					_nextNode = startNode + 1;
					_lastNode = startNode - 1;
				}
				else {
					startNode = nodes.Length - 1;
					_nextNode = 0;
					_lastNode = startNode - 1;
				}
				_currentNode = startNode;
				transform.position = nodes[_currentNode].position;
			}

			if(rotating) {
				_startPosition = transform.rotation.eulerAngles.z;
			}
		}

		public void OnPauseLevel(bool pause) {
			if (this._audioSource != null) {
				this._audioSource.mute = pause;
			}
			this.enabled = !pause;
		}
		
		public void OnDestroy() {
			UI.LevelManager.UnregisterFromPauseEvent(this.OnPauseLevel);
		}

		public void ToggleComponent(bool _entering) {
			// Init runs again only when a requested motion is idle, which moves the object back to
			// its start node and re-reads the start angle.
			if(translating && !_translating || rotating && !_rotating) {
				Init();
			}

			if(translating && !_translating) {
				_translating = true;
				_translateOnce = translateOnce;
				StartCoroutine(MoveToNextPoint());
			}
			else if(translating) {
				// Already moving: instead of restarting, it stops at the end of the current run.
				_translateOnce = true;
			}

			if(rotating && !_rotating) {
				this._rotating = true;
				this._rotateOnce = this.rotateOnce;
				StartCoroutine(RotateToNextAngle());
			}
			else if(rotating) {
				this._rotateOnce = true;
			}

			if(_rotating || _translating) {
				if(this._audioSource != null && playSound && AudioManager.SoundOn && !_audioSource.isPlaying) {
					this._audioSource.Play();
				}
			}
		}

		private IEnumerator MoveToNextPoint() {
			// A node without its own entry falls back to the first velocity, so the array needs at
			// least one entry.
			_velocity = translationVelocities.Length > _currentNode ? translationVelocities[_currentNode] : translationVelocities[0];
			_movement = (nodes[_nextNode].position - transform.position).normalized * _velocity;
			// At velocity 5 and deltaTime 0.02 the tolerance is 0.01 units; only x and y are
			// compared, so z differences are ignored.
			_translationThreshold = _velocity * Time.deltaTime / 10f;
			if(_translationThreshold < 0) {
				_translationThreshold *= -1;
			}

			while(transform.position.x < nodes[_nextNode].position.x - _translationThreshold ||
				  transform.position.x > nodes[_nextNode].position.x + _translationThreshold ||
				  transform.position.y < nodes[_nextNode].position.y - _translationThreshold ||
				  transform.position.y > nodes[_nextNode].position.y + _translationThreshold) {
				while (!this.enabled) {
					yield return new WaitForFixedUpdate();
				}
				// Snaps onto the node when the step would overshoot; otherwise it steps along the
				// direction fixed at the start of the leg.
				if (_movement.magnitude * Time.deltaTime > (nodes[_nextNode].position - transform.position).magnitude) {
					transform.position = nodes[_nextNode].position;
				}
				else {
					transform.position += _movement * Time.deltaTime;
				}
				_translationThreshold = _velocity * Time.deltaTime / 10f;
				if(_translationThreshold < 0) {
					_translationThreshold *= -1;
				}
				yield return new WaitForFixedUpdate();
			}

			// The pause after arriving is read by the index of the node the leg started from; a
			// missing entry means no pause.
			if(stopTimers.Length > this._currentNode) {
				this._tmr = stopTimers[_currentNode];
				while(this._tmr > 0f) {
					while (!this.enabled) {
						yield return new WaitForFixedUpdate();
					}
					this._tmr -= Time.deltaTime;
					yield return new WaitForFixedUpdate();
				}
			}

			if (this._translating) {
				// Forward round 4 nodes from 0: without oscillation a once-run ends at node 3, its
				// last node; with oscillation it carries on to arrive back at node 0.
				if ((oscillateTranslation && _translateOnce && this._nextNode == startNode) ||
					(!oscillateTranslation && _translateOnce && this._nextNode == this._lastNode)) {
					this._translating = false;
					if(this._audioSource != null && !_rotating && _audioSource.isPlaying) {
						this._audioSource.Stop();
					}
				}
				else {
					// Advances round the loop with wrap-around: current 3 of 4 becomes 0, with
					// next 1.
					this._currentNode = this._currentNode < nodes.Length - 1 ? this._currentNode + 1 : 0;
					this._nextNode = this._currentNode < nodes.Length - 1 ? this._currentNode + 1 : 0;
					StartCoroutine(MoveToNextPoint());
				}
			}
		}
		private IEnumerator RotateToNextAngle() {
			if(_goToB && rotationAngle != 0) {
				// Wraps into 0 to 360: start 350 plus 30 gives 20.
				_bPos = _startPosition + rotationAngle;
				if(_bPos > 360) {
					_bPos -= 360f;
				}
				else if(_bPos < 0) {
					_bPos += 360f;
				}

				_rotationSpeed = rotationSpeedA;
			}
			else {
				// Returning uses speed B; with a zero angle the target is the start itself, so the
				// object makes a full turn at speed A.
				_rotationSpeed = rotationAngle != 0 ? rotationSpeedB : rotationSpeedA;
				_bPos = this._startPosition;
			}

			_rotationThreshold = _rotationSpeed * Time.deltaTime / 1.5f;
			if(_rotationThreshold < 0) {
				_rotationThreshold *= -1;
			}
			// One step is taken before the check, so with a zero angle the start angle has been
			// left before the loop tests for it.
			transform.Rotate(Vector3.forward * Time.deltaTime * _rotationSpeed);
			yield return new WaitForFixedUpdate();

			// The tolerance window around the target, wrapped into 0 to 360; for target 0.5 and
			// tolerance 1 it is 359.5 to 1.5, where min exceeds max and the second clause keeps
			// turning only while the angle lies between the two ends.
			float min = _bPos - _rotationThreshold;
			if(min < 0) {
				min += 360;
			}
			float max = _bPos + _rotationThreshold;
			if(max >= 360) {
				max -= 360;
			}

			while((min < max && (transform.rotation.eulerAngles.z < min || transform.rotation.eulerAngles.z > max)) ||
				  (min > max && (transform.rotation.eulerAngles.z < min && transform.rotation.eulerAngles.z > max))) {
				while (!this.enabled) {
					yield return new WaitForFixedUpdate();
				}
				transform.Rotate(Vector3.forward * Time.deltaTime * _rotationSpeed);
				_rotationThreshold = _rotationSpeed * Time.deltaTime / 1.5f;
				if(_rotationThreshold < 0) {
					_rotationThreshold *= -1;
				}
				min = _bPos - _rotationThreshold;
				if(min < 0) {
					min += 360;
				}
				max = _bPos + _rotationThreshold;
				if(max >= 360) {
					max -= 360;
				}
				yield return new WaitForFixedUpdate();
			}
			// Sets the angle exactly on the target to drop the leftover tolerance error.
			transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, _bPos));

			// With a zero angle the direction never flips, so each leg is another full turn.
			if (rotationAngle != 0) {
				_goToB = !_goToB;
			}

			// After the flip, false means B was just reached, so B's wait applies.
			if(!_goToB) {
				_rotTmr = waitAtB;
			}
			else {
				_rotTmr = waitAtA;
			}

			// Gives at least one fixed-update wait between legs even when no wait is set.
			if(_rotTmr <= 0) {
				yield return new WaitForFixedUpdate();
			}
			while (_rotTmr > 0f) {
				while (!this.enabled) {
					yield return new WaitForFixedUpdate();
				}
				_rotTmr -= Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}

			if (this._rotating) {
				min = _startPosition - _rotationThreshold;
				if(min < 0) {
					min += 360;
				}
				max = _startPosition + _rotationThreshold;
				if(max >= 360) {
					max -= 360;
				}

				if (_rotateOnce) {
					// With rotateOnce: without oscillation it stops on reaching B; with
					// oscillation, once back at the start; with a zero angle, after one full turn.
					if(!oscillateRotation || _goToB || rotationAngle == 0) {
						this._rotating = false;
					}
				}

				if(this._rotating) {
					StartCoroutine(RotateToNextAngle());
				}
				
				// The sound stops only when neither motion is still running.
				if(this._audioSource != null && !_translating && !_rotating && _audioSource.isPlaying) {
					this._audioSource.Stop();
				}
			}
		}
	}
}
