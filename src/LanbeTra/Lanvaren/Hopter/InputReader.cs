/*
 * Turns controller, touch or emulated-mouse, or keyboard state into left and right flags on a
 * shared InputContainer each time UpdateInput is called. The sources are tried in a fixed order (a
 * connected controller, then touch or mouse emulation, then keys), and only the first one that
 * applies feeds a given call. Start reads the touch tuning values from the PropertyCenter
 * singleton and sets InputControl.SorgenGame to Hopter. CalcTouchInputForce turns the horizontal
 * swipe speed, measured from the stored touch-down point, into an analog acceleration and a
 * direction.
 */
using UnityEngine;
using LanbeTra.ControlFreak;
using GGP = LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.Hopter
{
	public class InputReader : InputReaderPattern
	{
		#region FIELDS
		
		#region VARS_SWIPE_MOVEMENT
		/// <summary>
		/// Set in Start from the screen width and the sensitivity setting; stays 0 when no
		/// PropertyCenter is found.
		/// </summary>
		private float	_touchInputThreshold;
		/// <summary>
		/// Scale applied to swipe speed in CalcTouchInputForce; it stays 0 without a
		/// PropertyCenter, which makes every computed force 0.
		/// </summary>
		private float	_touchInputForce;
		
		/// <summary>
		/// When true, the left mouse button stands in for a single touch, and it also opens the
		/// touch branch on devices that report no touch.
		/// </summary>
		public bool 	useMouseAsEmulatedTouch = false;
		#endregion	
		
		#region VARS_CONTROLLER_INTERACTION
		private Player	_p = Player.P01;
		/// <summary>
		/// Analog trigger readings above this value count as pressed.
		/// </summary>
		private const float	TRIGGER_THRESHOLD = 0.3f;
		public GGP.ControllerButton	_ctrl_pause_01 	= GGP.ControllerButton.B;	public GGP.ControllerButton _ctrl_pause_02 	= GGP.ControllerButton.Y;
																		private int _mouse_pause_01;
		public GGP.ControllerButton	_ctrl_left_01 	= GGP.ControllerButton.LT;	public GGP.ControllerButton _ctrl_right_01 	= GGP.ControllerButton.RT;
		#endregion
		
		#region VARS_KEYBOARD_INTERACTION
		public KeyCode		_key_pause_01 	= KeyCode.RightShift;	public KeyCode  _key_pause_02 	= KeyCode.LeftShift;
		public KeyCode		_key_left_01 	= KeyCode.LeftArrow; 	public KeyCode	_key_right_01 	= KeyCode.RightArrow;
		#endregion
		
		#region VARS_GPOINT_INTERACTION		
		//Aktueller Swipe - Zeitpunkt
		private float _touchDown_time 	= -1.0f;
		
		//Vorhandene X - Position
		private float _touchDown_xPos 	= -1.0f;
		
		//Vorheriger Swipe - Zeitpunkt
		private float _touchLastFrame_time 	= -1.0f;
		
		//Vorhandene X - Position
		private float _touchLastFrame_xPos 	= -1.0f;

		//Ist die Swipe - Bewegung in die selbe Richtung wie die letztmalige?
		private bool _isEvaluatingTouchSwipe 			= false;
		
		//Bewegungsrichtung des letztmaligen evaluierten Swipe
		public enum SwipeDirection {Positive, Zero, Negative};
		private SwipeDirection _lastSwipeDirection = SwipeDirection.Zero;

		//Trigger das Left vom Right unterscheidet
		//controllerButton.lefttrigger = lt
		private bool _LTinit;
		//controllerButton.righttrigger = rt
		private bool _RTinit;
		
		#endregion
		
		#endregion
		
		#region METHODS

        #region BEHAVIOUR_OVERRIDES
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Start()
		{
			PropertyCenter _propC = PropertyCenterPattern.Instance as PropertyCenter;
			if (null != _propC)
			{
				// Example: a 1000-pixel-wide screen with sensitivity 0.2 gives 1000 / (100 * 0.2)
				// = 50 pixels; a sensitivity of 0 divides by zero in float arithmetic and yields
				// infinity.
				this._touchInputThreshold = Screen.width / ( 100.0f * _propC.touchInputSensitivty );
				// Stored as a hundredth, so the default 0.24 becomes 0.0024.
				this._touchInputForce = _propC.touchInputForce / 100.0f;
			}
			
			InputControl.SorgenGame = SorgenGameType.Hopter;
		}
		#endregion
		
		#region INPUT_POLLING
		public override void UpdateInput(InputContainer inputContainer)
		{
			// A connected controller takes precedence, so touch, mouse and keyboard are not read
			// during this call; this method only sets flags to true and never clears them.
			if (InputControl.hasControllerConnection)
			{
				//Init Trigger
				if (!_LTinit && (GGP.ControlFreak.GetTrigger(GGP.ControllerTrigger.Left, _p) == 0))
				{
					// An analog trigger is trusted only after it has once read exactly 0, so any
					// nonzero reading seen before that first zero is ignored.
					_LTinit = true;
				}
				if (!_RTinit && (GGP.ControlFreak.GetTrigger(GGP.ControllerTrigger.Right, _p) == 0))
				{
					_RTinit = true;
				}
				
				
				//LEFT
				if(	GGP.ControlFreak.GetButton(GGP.ControllerButton.LB, _p) ||
					GGP.ControlFreak.GetButton(GGP.ControllerButton.LT, _p) ||
					GGP.ControlFreak.GetAxis(GGP.ControllerAxis.LT, _p) > TRIGGER_THRESHOLD && _LTinit)
				{
					// Reached when LB or LT reads as pressed, or when the LT axis is above 0.3
					// after initialisation; && binds tighter than ||, so _LTinit gates only the
					// axis test and not the two button checks.
					inputContainer.left = true;
				}
				//RIGHT
				if( GGP.ControlFreak.GetButton(GGP.ControllerButton.RB, _p) ||
					GGP.ControlFreak.GetButton(GGP.ControllerButton.RT, _p) ||
					GGP.ControlFreak.GetAxis(GGP.ControllerAxis.RT, _p) > TRIGGER_THRESHOLD && _RTinit)
				{
					// Mirrors the left check, using RB, RT and the RT axis gated by _RTinit; left
					// and right can both be set in the same call.
					inputContainer.right = true;
				}
			}
			else if (InputControl.hasTouch || useMouseAsEmulatedTouch)
			{
				// The defaults mean no touch: an Ended phase, which the switch below ignores.
				bool _evalTouch = false;
				float _touch_xPos = 0.0f;
				float _touch_time = Time.time;
				TouchPhase _touch_type = TouchPhase.Ended;

				//GPoint input
				if (prototype && Input.touchCount > 0)
				{
					// A real touch is read only when prototype is set and at least one touch
					// exists, and only the first touch counts; otherwise the mouse emulation below
					// is used if it is enabled.
					Touch _touch = Input.GetTouch(0);
					_touch_xPos = _touch.position.x;
					_touch_type = _touch.phase;
					_evalTouch = true;
				}
				else if (this.useMouseAsEmulatedTouch)
				{
					// Down is checked before Up and before held, so a press frame maps to Began, a
					// release frame to Ended and the frames in between to Moved.
					if (Input.GetMouseButtonDown(0))
					{
						_touch_xPos = Input.mousePosition.x;
						_touch_type = TouchPhase.Began;
						_evalTouch = true;
					}
					else if (Input.GetMouseButtonUp(0))
					{
						_touch_xPos = Input.mousePosition.x;
						_touch_type = TouchPhase.Ended;
						_evalTouch = true;
					}
					else if (Input.GetMouseButton(0))
					{
						_touch_xPos = Input.mousePosition.x;
						_touch_type = TouchPhase.Moved;
						_evalTouch = true;
					}
				}

				// Ended and Canceled phases, and frames without touch or mouse input, set neither
				// flag.
				if (_evalTouch)
				{
					switch (_touch_type)
					{
						// Began, Moved and Stationary all act as a held press. Screen.width / 2 is
						// integer division, so on a 1001-pixel screen the split is at 500: x = 500
						// counts as left and x = 500.5 as right.
						case TouchPhase.Began:
						case TouchPhase.Moved:
						case TouchPhase.Stationary:
							
							#region CLASSIC_TOUCH_INPUT
							
							//Ist der Eingabepunkt links?
							if (_touch_xPos <= Screen.width / 2)
							{
								inputContainer.left = true;
							}
							//Ist der Eingabepunkt rechts?
							else if (_touch_xPos > Screen.width / 2)
							{
								inputContainer.right = true;
							}
							#endregion
							
							break;
					}
				}
			}
			else if (InputControl.hasMouseKey)
			{
				// GetKeyDown is true only on the frame the key goes down, so holding an arrow key
				// gives one flag, not one per frame; left wins if both keys go down on the same
				// frame.
				if (Input.GetKeyDown(this._key_left_01))
				{
					inputContainer.left = true;
				}
				else if (Input.GetKeyDown(this._key_right_01))
				{
					inputContainer.right = true;
				}
			}
		}
		
		/// <summary>
		/// Divides the x distance from the stored touch-down position by the time since touch-down
		/// to get a speed in pixels per second, scales it by _touchInputForce, and reports the
		/// absolute value as analog acceleration and the sign as direction.
		/// </summary>
		public void CalcTouchInputForce(InputContainer inputContainer, float touch_xPos, float touch_time)
		{
			float _deltaTime 		= touch_time - this._touchDown_time;
			float _deltaPos_raw 	= touch_xPos - this._touchDown_xPos;
			float _deltaPos_relation= 0.0f;
			
			// A zero time difference leaves the ratio at 0, so the force is 0 and neither
			// direction is set, while analogInput is still raised.
			if (_deltaTime != 0.0f)
			{
				// Example: a 300-pixel move in 0.5 s gives 600 px/s; with the default force of
				// 0.0024 that is an acceleration of 1.44 to the right.
				_deltaPos_relation = _deltaPos_raw / _deltaTime;
			}
			
			float _evalForce = this._touchInputForce * _deltaPos_relation;
			
			//Swipe in positive Richtung && hat bei letztem Laufzyklus nach rechtseingelesen.
			//Aendere beide Richtungen wenn sich die Richtung aendert.
			inputContainer.analogInput = true;
			inputContainer.anlogInputAcceleration = Mathf.Abs(_evalForce);

			if (_evalForce > 0.0f)
			{
				inputContainer.right = true;
			}
			//Swipe in negative Richtung && hat bei letztem Laufzyklus nach links eingelesen.
			else if (_evalForce < 0.0f)
			{
				inputContainer.left = true;
			}
			
			if(debug)
			Debug.Log("FORCE: " + _evalForce);
		}
		
		#endregion
		
		#endregion
	} //class
} //namespace
