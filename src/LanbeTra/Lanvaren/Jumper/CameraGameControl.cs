/*
 * Moves the camera to follow the avatar in a 2D plane and sets its z distance from swipe strength.
 * UpdateCamera builds a target position. Its x and y come from the character's cannon camera point
 * when one is set, otherwise from the avatar. Its z comes from the cannon's z, from swipe force
 * mapped onto the configured distance range, or from a return to the minimum distance when there
 * is no input. LateUpdate then applies that target, snapping outside a cannon and easing inside
 * one. Start must run first, because it caches the tuning values and character references that
 * both methods use.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Jumper {
	public class CameraGameControl : CameraGameControlPattern {
		
		Vector2 _characterForce = Vector2.zero;
		Vector3 _cameraPos = Vector3.zero;
		Vector3 _cameraTargetPos = Vector3.zero;
		private Transform _camera_trans = null;
		private Transform _avatar_trans = null;
		private PropertyCenter _propertyCenter = null;
		private CharacterControl _characterControl = null;
		private float _camChaseSpeedInsideCannon;
		private float _zoom_speedInsideCannon;
		private float _zoomBack_speed;
		private float _cameraDist_min ;
		private float _cameraDist_max ;
		private float _minVelocityRelation ;
		private float _maxVelocityRelation ;
		private float _forceRelation ;
		private float cameraDist_target ;
		private Vector3 _cannonCamPos;
		private float _cameraDistFrame;
		
		public override void Awake() {
			base.Awake();
			_camera_trans = transform;
		}
		
		public override void Start() {
		
			_camera_trans = transform;
			_cameraTargetPos = transform.position;
			
        	_propertyCenter = PropertyCenterPattern.Instance as PropertyCenter ;
			if(_propertyCenter == null) {
				Debug.Log("There is no PropertyCenter in CameraGameControl") ;
				// Debug.Break pauses the editor; the tuning fields keep their zero defaults.
				Debug.Break();
			}	else {
				_camChaseSpeedInsideCannon = _propertyCenter.cameraChaseSpeedInsideCannon ;
				_zoom_speedInsideCannon = _propertyCenter.cameraZoomSpeedInsideCannon ;
				_zoomBack_speed = _propertyCenter.cameraZoomBackSpeed;
				// Distances are stored negated so they can be used directly as z positions.
				_cameraDist_min = -_propertyCenter.cameraDistanceMin;
				_cameraDist_max = -_propertyCenter.cameraDistanceMax;
				_minVelocityRelation = _propertyCenter.minVelocityRelation;
				_maxVelocityRelation = _propertyCenter.maxVelocityRelation;
			}
			_characterControl = CharacterControlPattern.Instance as CharacterControl;
			if(_characterControl == null) {
				Debug.Log("There is no CharacterControl in CameraGameControl") ;
				Debug.Break();
			} else {
				_avatar_trans = _characterControl.transform;
			}
		}
		
		public override void UpdateCamera(InputContainer input_data) {
			// Only x and y are read from the camera here; z is set later from _cameraDistFrame.
			_cameraPos = new Vector3(_camera_trans.position.x, _camera_trans.position.y,_cameraPos.z);
			_cameraTargetPos = _cameraPos;
			
			
			/* Here camera targets character */
	
			_cannonCamPos = _characterControl.CannonCamPos;
			
			// A zero x and y in CannonCamPos means no cannon target, so the avatar is followed
			// instead.
			if(_cannonCamPos.x != 0f || _cannonCamPos.y != 0f){
			
				_cameraTargetPos.x = _cannonCamPos.x;
				_cameraTargetPos.y = _cannonCamPos.y;
				
			} else {
			
				_cameraTargetPos.x = _avatar_trans.position.x;
				_cameraTargetPos.y = _avatar_trans.position.y;
			
			}
			
			/* ----------------------------------------------------------------------- */
			
			_cameraDistFrame = _camera_trans.position.z;
			
			if( (input_data.swiping && _characterControl.State == CharacterControl.AvatarState.Stand) 
				|| _characterControl.State == CharacterControl.AvatarState.InsideCannon) {
				
				// Here camera zooms in/out depending on swipe force
			
				if(input_data.swipeInput != Vector2.zero){
					// The last non-zero swipe is kept, so the zoom holds when the current swipe
					// input is zero.
					_characterForce = input_data.swipeInput;
				
				}
				_forceRelation = Mathf.Sqrt(_characterForce.sqrMagnitude);
				
				// A non-zero cannon z overrides the swipe-based distance.
				if(_cannonCamPos.z != 0f){
				
					cameraDist_target = _cannonCamPos.z;
				
				} else if (_forceRelation < _minVelocityRelation) {
			
					cameraDist_target = _cameraDist_min;
				
				 } else if (_forceRelation > _maxVelocityRelation) {
				
					cameraDist_target = _cameraDist_max;
				
				} else {
				
					// Linear map from force to distance, e.g. velocities 2..10, distances -5..-15,
					// force 6 gives 0.5 * -10 + -5 = -10.
					cameraDist_target = (_forceRelation -_minVelocityRelation)/(_maxVelocityRelation - _minVelocityRelation) * (_cameraDist_max - _cameraDist_min) + _cameraDist_min;
			
				}
				
						if(_characterControl.State != CharacterControl.AvatarState.InsideCannon) {
							_cameraDistFrame = cameraDist_target;
						} else {
							_cameraDistFrame = cameraDist_target;
						}
				
			} else { // Here camera zooms back while camera is not dealing with player touch input
				
				cameraDist_target = _cameraDist_min;
				
				// The distance grows from the current z each frame until it is no longer below the
				// minimum, then snaps to it.
				if(_cameraDistFrame < cameraDist_target) {
					_cameraDistFrame = Mathf.Lerp(_cameraDistFrame, _cameraDistFrame + _zoomBack_speed, Time.deltaTime * _zoomBack_speed);			
				} else {
					_cameraDistFrame = cameraDist_target;
				}
				
				
			}
			
			
			_cameraTargetPos = new Vector3(_cameraTargetPos.x, _cameraTargetPos.y, _cameraDistFrame);
	
		}
		
		/// <summary>
		/// Uses the target left by the latest UpdateCamera call: it is applied at once outside a
		/// cannon and blended per axis inside one.
		/// </summary>
		private void LateUpdate() {
			
			if(_characterControl.State != CharacterControl.AvatarState.InsideCannon) {
				_camera_trans.position = new Vector3(_cameraTargetPos.x, _cameraTargetPos.y, _camera_trans.position.z);
				_camera_trans.position = new Vector3(_camera_trans.position.x, _camera_trans.position.y, _cameraTargetPos.z);
			}else {
				_camera_trans.position = Vector3.Lerp(_camera_trans.position, new Vector3(_cameraTargetPos.x, _cameraTargetPos.y,_camera_trans.position.z), Time.deltaTime * _camChaseSpeedInsideCannon);
				_camera_trans.position = Vector3.Lerp(_camera_trans.position, new Vector3(_camera_trans.position.x, _camera_trans.position.y,_cameraTargetPos.z), Time.deltaTime * _zoom_speedInsideCannon);
			}
			
		}
	} // End of class

} // End of namespace
