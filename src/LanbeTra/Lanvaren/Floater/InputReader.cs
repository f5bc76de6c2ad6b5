using UnityEngine;
using LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.Floater
{
	/// <summary>
	/// This is the Input-Reader for the floater-demand. Here, all Input-Controllers and a lot of processing like 
	/// touch-direction-input and way more get initializied/defined/calculated.
	/// </summary>
	public class InputReader : InputReaderPattern
	{
		private const bool USE_KEYBOARD = false;
		private const KeyCode keyLeft = KeyCode.LeftShift; // rotate left
		private const KeyCode keyRight = KeyCode.RightShift; // rotate right
		//fallback
		private const KeyCode keyLeft_2 = KeyCode.LeftArrow; // rotate left
		private const KeyCode keyRight_2 = KeyCode.RightArrow; // rotate right

        private const ControlsModel CTRLS_MODEL = ControlsModel.ScreenSplitTap;	// indicates the 
                                                                                // controller... I know, it's stupid, but it was just
                                                                                // for debug-reasons and hasn't been removed yet.
        private Player _p = Player.P01;						    // Control-Freak: there can have been more than 
                                                                // one controller - but because of missing functionality
                                                                // here, we utelize exactly 1
		private const bool VISUALIZE = false;

        // constants for mathability of input
		private const float CENTER_THRESH = 10;
		private const float ANGLE_MULITIPLIER = 1.2f;
		private const float ANGLE_FRAME_MAX = 30f;
		private const float ANGLE_SECONDS = 180f;
		private const float BOOST_THRESH_T = 0.1f;
		private const float BOOST_PROTECT_T = 0.2f;
        private const float TRIGGER_THRESHOLD = 0.3f;
        
        private Vector2 _touchDown_pos = Vector2.zero;
		private float _touchDown_time;

		private bool _initializedInputAngle = false;
		private float _inputAngle_last;
		private float _inputAngle;

		private float _center_thresh_sqr;

        // private references
		private Camera _cam;
		private Transform _arrow;
		private Transform _arrowTarget;
		private Transform _arrowHolder;
		private Transform _avatar_trans;
		private Camera _cameraGame;

        bool _LTinit = false;
        bool _RTinit = false;

		// methods ////////////////////////////////////////////////////////
		public override void Awake()
		{
			base.Awake();

            // look at the pixel ratio
            float _fac = Screen.height/CENTER_THRESH;
			_center_thresh_sqr = _fac * _fac;
            
		}

		// Use this for initialization
		public override void Start()
		{
			base.Start();
            InputControl.SorgenGame = Lanvaren.SorgenGameType.Floater;
            
            _cam = CameraGameControlPattern.GameCam;
			if (debug && null == _cam)
				Debug.Log ("Ingame Camera not found!");

			CharacterControl _control = CharacterControlPattern.Instance as CharacterControl;
			if ( null != _control )
			{
				_avatar_trans = _control.AvatarTrans;
				_arrow = _control.arrow;
				_arrowHolder = _control.arrowHolder;
				_arrowTarget = _control.arrowTarget;
				if (debug && null == _avatar_trans)
					Debug.Log ("Avatar Transform not found!");
			}
			else
			{
				if (debug)
					Debug.Log ("CharacterControl Instance not found!");
			}

			_cameraGame = CameraGameControlPattern.GameCam;
			if (debug && null == _cameraGame)
				Debug.Log ("Ingame Camera not found!");
		}

		/// <summary>
		/// This is the base's pattern's obligated method to define input.
		/// Here, input is being defined regardless of the controller's type (PC, Mobil, Console)
        /// and the processing is consecutive (if the controller is available, the method will return 
		/// its input, no matter whether there could be a Mouse-Signal as well)
		/// </summary>
		/// <param name="inputContainer">Input container.</param>
		public override void UpdateInput( InputContainer inputContainer )
		{
			// check for Base1-Controller Input (only if it's connected)
			if (InputControl.hasControllerConnection)
			{
				//allow single trigger being touched (xbox360-controller has default of 0.5)
				if (!_LTinit && ControlFreak.ControlFreak.GetTrigger(
                    ControllerTrigger.Left, _p) == 0)
					_LTinit = true;
				if (!_RTinit && ControlFreak.ControlFreak.GetTrigger(
                    ControllerTrigger.Right, _p) == 0)
					_RTinit = true;

                if (ControlFreak.ControlFreak.GetButton(ControllerButton.LB, _p) ||
                    ControlFreak.ControlFreak.GetButton(ControllerButton.LT, _p) ||
                    (ControlFreak.ControlFreak.GetTrigger(
                        ControllerTrigger.Left, _p) > TRIGGER_THRESHOLD && _LTinit
                    ))
                {
                    // 180° per second of rotation, 3.6° at deltaTime 0.02. Right is checked after
                    // left, so it wins when both are held.
                    inputContainer.rotationInput = ANGLE_SECONDS * Time.deltaTime;
                }
                if (ControlFreak.ControlFreak.GetButton(ControllerButton.RB, _p) ||
                    ControlFreak.ControlFreak.GetButton(ControllerButton.RT, _p) ||
                    (ControlFreak.ControlFreak.GetTrigger(ControllerTrigger.Right, _p) 
                        > TRIGGER_THRESHOLD && _RTinit
                    ))
                {
                    inputContainer.rotationInput = -ANGLE_SECONDS * Time.deltaTime;
                }
            }
			//if controller is not connected - use MouseButtonDown() or Touch controls
			else if (InputControl.hasMouseKey || InputControl.hasTouch)
			{

				// cheap way of "waiting" for the next update() to be called, even
				// if there's more input That could be processre here
				bool touch_input_found = false;

				Vector2 pointer_pos = Vector2.zero;
				TouchPhase pointer_phase = TouchPhase.Ended;

				// If there's single touch input, save it for further ifs
				if (Input.touchCount > 0)
				{
					Touch touch = Input.GetTouch(0);
					pointer_pos = touch.position;
					pointer_phase = touch.phase;
					touch_input_found = true;
				}
				// if there's mousedown-input, save it except touch input was found
				else if (Input.GetMouseButtonDown(0))
				{
					pointer_pos = Input.mousePosition;
					pointer_phase = TouchPhase.Began;
					touch_input_found = true;
				}
				// ou, or there was a mouse up (DEBUG or PC only)
				else if (Input.GetMouseButtonUp(0))
				{
					pointer_pos = Input.mousePosition;
					pointer_phase = TouchPhase.Ended;
					touch_input_found = true;
				}
				// ou, or the mouse was pressed (DEBUG or PC only) (disable due to xbox360-buttons to be read)
				else if (Input.GetMouseButton(0)) 
				{
					pointer_pos = Input.mousePosition;
					pointer_phase = TouchPhase.Moved;
					touch_input_found = true;
				}

				if (touch_input_found)
				{

					// The touch started. Save position
					switch (pointer_phase)
					{
					case TouchPhase.Began:
						{
							//register input at start for new input phase
							_touchDown_pos = pointer_pos;
							_touchDown_time = Time.time;

							// Every phase gives the same result: only the pointer's screen half
							// counts, not the movement.
							CalcPointerInputAngle(inputContainer, pointer_pos);

							break;
						} // end case TouchPhase.Began
					// The touch is moving or resting
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						{
							CalcPointerInputAngle(inputContainer, pointer_pos);

							break;
						} // end case TouchPhase.Moved or Stationary
						// The touch was ended
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						{
							CalcPointerInputAngle(inputContainer, pointer_pos);

							break;
						} // end case TouchPhase.Ended or Canceled
					} // end switch (Input.GetTouch(0).phase)
				}
				// else: No Pointer-Input-Activity (no MouseDown(), no Touch)
				else
				{
					// Propulsion is requested only while there is no pointer input; touching
					// steers without thrust.
					inputContainer.doPropulsion = true;

					ResetDynamicValues();
				}

				// for now, there's only negativ feedback loop (meaning if touch-input is available, rotationInput get assigned,
				// otherwise not. Later, either a positive feebback loop should be use everywhere (if(hasTouch == true) reset all)
				// or a mixture of both
				inputContainer.hasTouch = touch_input_found;
				// Rotation is overwritten every frame with _inputAngle, which is 0 after a reset.
				inputContainer.rotationInput = _inputAngle;
			} // if Base1-controller-input wasn't available - switch to MouseButtonDown- or Touch-input
		}

		// helper methods ////////////////////////////////////////////////////////
		void ResetDynamicValues()
		{
			_inputAngle = 0;
			_inputAngle_last = 0;
			_initializedInputAngle = false;
		}

		/// <summary>
		/// This function calculates the input if given by a pointer (mouse-click/down/up or screen-press/hold/realease
		/// </summary>
		/// <param name="inputContainer">Input container.</param>
		/// <param name="touch_pos">Touch position on the device's or PC's screen</param>
		void CalcPointerInputAngle(InputContainer inputContainer, Vector2 touch_pos)
		{
			// left
			if (touch_pos.x  < Screen.width / 2)			
			{
				// The left half turns positively (counterclockwise about z) and the right half
				// negatively, both at ANGLE_SECONDS per second. The exact middle counts as right.
				_inputAngle = ANGLE_SECONDS * Time.deltaTime;

			}
			else
			{
				_inputAngle = -1 * ANGLE_SECONDS * Time.deltaTime;
			}
		}


	}

}
