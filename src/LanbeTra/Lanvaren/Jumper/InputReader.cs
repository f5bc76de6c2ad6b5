/*
 * Turns the current controller stick, touch or mouse state into an InputContainer each time
 * UpdateInput is called. The container gets world-space start and end points, their XY difference
 * as swipeInput, and the swiping and jump flags. A controller builds the drag by accumulating
 * stick motion from the avatar's surface hit point; touch and mouse are first reduced to a
 * TouchPhase and then share one switch. Drag length is capped by the maximum jump speed, and for
 * touch and mouse also raised to the minimum. Start reads these limits, the camera and the avatar,
 * so it must run before UpdateInput.
 */
using UnityEngine;
using LanbeTra.ControlFreak;
using LanbeTra.Lanvaren.UI;

/**
 * Anlegen von InputContainer je nach übergebenem TouchPhase.
 * 
 * @file	InputReader.cs
 * @date	Created on 13.12.2013
 */
namespace LanbeTra.Lanvaren.Jumper {
	public class InputReader : InputReaderPattern {
		
		private float _maxJumpSpeed;
		private float _minJumpSpeed;
		
		private bool _useAvatarAsStart;
		
		private PropertyCenter _propertyCenter = null;
		private Camera _aimCam;
		
		private CharacterControl _characterControl;
		private Transform _avatarTrans;
		private Vector2 _surfaceHitPoint;
	
		private float _inputTouchRadius;
		
		private Touch _touch;
		private Player _p = Player.P01;
		private Vector3 _inputPos;
		private TouchPhase _touchPhase = TouchPhase.Ended;
		
		private Vector3 _firstInput;
		
		private Vector3 _firstPos;
		private Vector3 _lastPos;
		
		private bool hasInput;
		
		private Vector2 _touchDown_Pos;
		private Vector2 _touchLastFrame_Pos;
		
		// for keyboard and controller input
		private float _axisInputSpeed;
		
		public ControllerButton ctrl_jump_01;
		private Vector3 _controlPos;
		private Vector2 LXLYInput;
		private bool _zeroOutAxis;
		#region mono methods
		public override void Awake() {
			base.Awake ();
			
			InputControl.SorgenGame = SorgenGameType.Jumper;
			
			// Pairs with the unregistration in OnDestroy.
			LevelManager.RegisterForPauseLevelEvent(new PauseHandler(OnPauseLevel));
		}
		
		public override void Start () {
			InputControl.SorgenGame = SorgenGameType.Jumper;
			
			_aimCam = CameraGameControlPattern.GameCam;
			
			if(null == _aimCam)
				_aimCam = Camera.main;
			
			_propertyCenter = PropertyCenterPattern.Instance as PropertyCenter;
			
			if(_propertyCenter == null) {
				Debug.Log("There is no PropertyCenter");
				// Pauses the player in the editor; the jump limits and the radius then stay zero.
				Debug.Break();
			} else {
				_maxJumpSpeed = _propertyCenter.maxJumpSpeed;
				_minJumpSpeed = _propertyCenter.minJumpSpeed;
				_useAvatarAsStart = _propertyCenter.useAvatarAsStart;
				_inputTouchRadius = _propertyCenter.inputTouchRadius;
				
				_axisInputSpeed = _propertyCenter.axisInputSpeed;
			}
			
			_characterControl = CharacterControlPattern.Instance as CharacterControl;
			
			if(_characterControl == null) {
				Debug.Log("There is no CharacterControl");
			} else {
				_avatarTrans = _characterControl.AvatarTrans;
			}
		}
		
		//pause event handler
		public void OnPauseLevel(bool pause) {
			// Multi-touch is on only while paused, so during play only a single touch is reported.
			Input.multiTouchEnabled = pause;
		}
		
		public void OnDestroy() {
			LevelManager.UnregisterFromPauseEvent(new PauseHandler(OnPauseLevel));
		}
		#endregion
		
		#region methods
		
		/// <summary>
		/// Wird mit einem InputContainer aus einer Unterklasse aufgerufen und führt die Eingabeauswertung aus.
		/// Es wird kein Return-Wert dieser Methode verwendet.
		/// </summary>
		/// <returns>Standart dient diese Methode der  Eingabeveränderung.</returns>
		public override void UpdateInput (InputContainer inputContainer) {

			if(InputControl.hasControllerConnection) {
				LXLYInput = new Vector2(ControlFreak.ControlFreak.GetAxis(ControllerAxis.LX, Player.P01), ControlFreak.ControlFreak.GetAxis(ControllerAxis.LY, Player.P01));
				
				// _zeroOutAxis is set on jump release and cleared only once the stick is back at
				// rest, so a stick still held after a jump does not start a new aim.
				if(!_zeroOutAxis)
					{
					
					
						_surfaceHitPoint = _characterControl.SurfaceHitPoint;
						// The drag starts at the avatar's surface hit point, re-read every call so
						// that it follows the avatar.
						_firstPos = new Vector3(_surfaceHitPoint.x, _surfaceHitPoint.y, _aimCam.nearClipPlane - _aimCam.transform.position.z);
						if(LXLYInput.magnitude > 0.0f) {
							// Stick motion is negated and accumulated, so the end point moves
							// opposite to the push. Example: axis speed 20, stick x 1 and
							// deltaTime 0.02 move it by -0.4 per call; its length is then capped
							// at the maximum jump speed, with no minimum on this path.
							_controlPos += new Vector3(-(LXLYInput.x * Time.deltaTime * _axisInputSpeed), -(LXLYInput.y * Time.deltaTime * _axisInputSpeed), 0);
							
							if(_controlPos.magnitude > _maxJumpSpeed)
								_controlPos = _controlPos.normalized * _maxJumpSpeed;
							
							_lastPos = _controlPos + _firstPos;
						}
						
						if(_controlPos != Vector3.zero)
							inputContainer.swiping = true;
						
						inputContainer.firstPos = _firstPos;
						inputContainer.lastPos = _lastPos;
						inputContainer.swipeInput = new Vector2(_firstPos.x - _lastPos.x, _firstPos.y - _lastPos.y);
				}
				if(ControlFreak.ControlFreak.GetButtonUp(ctrl_jump_01, Player.P01)) {
					inputContainer.jump = true;
					inputContainer.swiping = false;
					_zeroOutAxis = true;
					_controlPos = Vector3.zero;
					// Zeroing both points makes the next aim start fresh from the avatar.
					_lastPos = _firstPos =Vector3.zero;
				}
				if(LXLYInput.magnitude == 0.0f)
				{
					_zeroOutAxis = false;
				}
				
			} else if(InputControl.hasTouch) {
				if(Input.touchCount > 0)
				{
					// Only the first touch is read.
					_touch = Input.GetTouch(0);
					_touchPhase = _touch.phase;
					_inputPos = _touch.position;
					
					hasInput = true;
				}
				else
					hasInput = false;
			} else if(InputControl.hasMouseKey) {
				if(Input.GetMouseButtonDown(0))
				{
					_touchPhase = TouchPhase.Began;
					_inputPos = Input.mousePosition;
					hasInput = true;
				}
				else if(Input.GetMouseButtonUp(0))
				{
					_touchPhase = TouchPhase.Ended;
					_inputPos = Input.mousePosition;
					hasInput = true;
				}
				else if(Input.GetMouseButton(0))
				{
					_touchPhase = TouchPhase.Moved;
					_inputPos = Input.mousePosition;
					hasInput = true;
				}
				else
					hasInput = false;
			}
			
			if(hasInput)
			{
				// Refreshed before each phase so that avatar-anchored drags use the current hit
				// point.
				_surfaceHitPoint = _characterControl.SurfaceHitPoint;
				switch(_touchPhase)
				{
				case TouchPhase.Began:
					// Distance from the avatar is measured in XY only, after mapping the screen
					// point to the same depth used throughout this class.
					Vector3 touchDelta = _aimCam.ScreenToWorldPoint(new Vector3(_inputPos.x, _inputPos.y, _aimCam.nearClipPlane - _aimCam.transform.position.z)) - _avatarTrans.position;
					float distance = new Vector2(touchDelta.x, touchDelta.y).magnitude;
					
					if(!_useAvatarAsStart) {
						_firstInput = _inputPos;
						_firstPos = _aimCam.ScreenToWorldPoint(new Vector3(_firstInput.x, _firstInput.y, _aimCam.nearClipPlane - _aimCam.transform.position.z));
					} else if(distance <= _inputTouchRadius || _characterControl.InsideCannon) {
						// At the world z the touch points get from the depth above (the near
						// plane's), so the clamp measures the drag alone.
						_firstPos = new Vector3(_surfaceHitPoint.x, _surfaceHitPoint.y, _aimCam.nearClipPlane);
						

					} else {
						// Vector3.zero marks a touch that began away from the avatar; later phases
						// then skip the drag, while Ended still requests a jump. A real start at
						// the world origin would be read the same way.
						_firstPos = Vector3.zero;
					} 
					
					if(_firstPos != Vector3.zero) {
						// Here and in Moved, the end point comes from Input.mousePosition, not
						// from _inputPos.
						_lastPos = _aimCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _aimCam.nearClipPlane - _aimCam.transform.position.z));
					}
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if(_useAvatarAsStart && _firstPos != Vector3.zero) {
						// With the avatar as start, the anchor follows its surface hit point on
						// every frame, at z 0.
						_firstPos = new Vector3(_surfaceHitPoint.x, _surfaceHitPoint.y, 0f);
					}
					
					if(_firstPos != Vector3.zero) {
						_lastPos = _aimCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _aimCam.nearClipPlane - _aimCam.transform.position.z));
	
						inputContainer.swiping = true;
						
						// Keeps the drag direction but clamps its length into the range from
						// minimum to maximum jump speed. Example: with limits 5 and 15, a drag of
						// 20 puts lastPos 15 from firstPos along the same line, and a drag of 2 is
						// stretched to 5.
						if((_firstPos - _lastPos).magnitude > _maxJumpSpeed) {
							_lastPos = _firstPos - (_firstPos - _lastPos).normalized * _maxJumpSpeed;
						} else if((_firstPos - _lastPos).magnitude < _minJumpSpeed) {
							_lastPos = _firstPos - (_firstPos - _lastPos).normalized * _minJumpSpeed;
						}
						
						inputContainer.firstPos = _firstPos;
						inputContainer.lastPos = _lastPos;
						inputContainer.swipeInput = new Vector2(_firstPos.x - _lastPos.x, _firstPos.y - _lastPos.y);
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					if(_firstPos != Vector3.zero) {
						_lastPos = _aimCam.ScreenToWorldPoint(new Vector3(_inputPos.x, _inputPos.y, _aimCam.nearClipPlane - _aimCam.transform.position.z));
						
						if((_firstPos - _lastPos).magnitude > _maxJumpSpeed) {
							_lastPos = _firstPos - (_firstPos - _lastPos).normalized * _maxJumpSpeed;
						} else if((_firstPos - _lastPos).magnitude < _minJumpSpeed) {
							_lastPos = _firstPos - (_firstPos - _lastPos).normalized * _minJumpSpeed;
						}
						
						inputContainer.firstPos = _firstPos;
						inputContainer.lastPos = _lastPos;
						inputContainer.swipeInput = new Vector2(_firstPos.x - _lastPos.x, _firstPos.y - _lastPos.y);
					}
					
					// jump is set on every release, even when no drag began and this call wrote no
					// positions into the container.
					inputContainer.jump = true;
					inputContainer.swiping = false;
					break;
				default:
					break;
				}
			}
		}
		#endregion
	}
}
