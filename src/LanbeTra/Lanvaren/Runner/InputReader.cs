/*
 * Turns controller or touch input into the action flags of an InputContainer each time UpdateInput
 * runs. A connected controller takes priority, and touch is read only when no controller is
 * connected. On a controller, a held slide button wins over a jump press, which wins over a
 * direction change. On touch, two fingers mean slide, a swipe past a screen-relative distance
 * means a direction change, and one finger lifted without swiping means jump.
 */
using UnityEngine;
using LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.Runner{
    public class InputReader : InputReaderPattern{

        // Input thresholds

        private const float TIME_THRESH = 0.2f;
        private const float DIST_THRESH = 15f; // we compare the squared value, hence 1/15 of the screenwidth is sufficient
        private const float SWIPE_DIR_BLOCK = 0.2f;
        private const bool SWIPE_ANY_DIR = true;
        
        // mouse/keyboard input

        public float changeDirectionThreshold = 0.3f;
        public KeyCode _key_pause_01 = KeyCode.RightShift;
        public KeyCode _key_pause_02 = KeyCode.LeftShift;
        public KeyCode _key_jump_01 = KeyCode.Space;
        public KeyCode _key_slide_01 = KeyCode.DownArrow;
        public KeyCode _key_left_01 = KeyCode.LeftArrow;
        public KeyCode _key_right_01 = KeyCode.RightArrow;
        private int _mouse_slide_01 = 1;
        private int _mouse_pause_01 = 2;
        
        // controller input
        private Player _p = Player.P01;
        private ControllerButton ctrl_jump_01;
        private ControllerButton ctrl_slide_01 = ControllerButton.X;

        // touchscreen input
		private int _mouse_jump_01;
		private int _mouse_direction_01;

		// swipe input management
		private float _touchDown_time = -1f;
		private Vector2 _touchDown_pos = Vector2.zero;
		private bool _hasTouchDown;
		private bool _initiatializeJump;
		private bool _initializeDirection;
		private float _swipe_input_time;
		private bool _readyForAxis = true;
		
		private Vector2 LXLYInput = Vector2.zero;
		private bool _zeroOutAxis;
		
		/// <summary>
		/// threshold for squared distance between touch points for swipe, value is set in awake
		/// </summary>
		private float _swipeThresh_distSqr;
		
		public override void Awake(){
			base.Awake();

			// set new threshold for touch input
			_swipeThresh_distSqr = Mathf.Pow(Screen.width / DIST_THRESH, 2);
		}

		public override void Start(){
            // Tells the shared input control which game mode is running.
            InputControl.SorgenGame = SorgenGameType.Runner;
		}
		
		public override void UpdateInput(InputContainer inputContainer){

            if (InputControl.hasControllerConnection){
                LXLYInput = new Vector2(ControlFreak.ControlFreak.GetAxis(ControllerAxis.LX, Player.P01),
					ControlFreak.ControlFreak.GetAxis(ControllerAxis.LY, Player.P01) );
                if (ControlFreak.ControlFreak.GetButton(ctrl_slide_01, _p) == true){
                    inputContainer.slide = true;
                }else if (ControlFreak.ControlFreak.GetButtonDown(ctrl_jump_01, _p) == true){
                    inputContainer.jump = true;
                }else if (LXLYInput.magnitude >= changeDirectionThreshold && !_zeroOutAxis){
                        inputContainer.right = true;
                        _zeroOutAxis = true;
                }else if (LXLYInput.magnitude == 0.0f){
                        _zeroOutAxis = false;
                    }
            }else if (InputControl.hasTouch){
                if (Input.touchCount > 0){
                    // A second finger cancels the first finger's pending tap and swipe, so lifting
                    // afterwards gives neither a jump nor a direction change.
                    if (Input.touchCount == 2){
                        _swipe_input_time = Time.time;
                        inputContainer.slide = true;
                        _hasTouchDown = false;
                        _initializeDirection = false;
                    }else if (Input.touchCount == 1){
                        switch (Input.GetTouch(0).phase){
                        	case TouchPhase.Began:
								// Each new touch arms one direction change and one possible
								// tap-jump, and stores where and when it began.
								_initializeDirection = true;
                                _hasTouchDown = true;
                                _touchDown_pos = Input.GetTouch(0).position;
                                _touchDown_time     = Time.time;
                                break;
                        	case TouchPhase.Moved:
                        	case TouchPhase.Stationary:
                                // check for swipe
                                if((Input.GetTouch(0).position - _touchDown_pos ).sqrMagnitude > _swipeThresh_distSqr){
                                    // Only the first swipe of a touch reports a direction and its
                                    // vector; later moves past the threshold just move the anchor
                                    // forward.
                                    if(_initializeDirection){
                                        _initializeDirection = false;
                                        inputContainer.right = true;
                                        inputContainer.swipeInput = (Input.GetTouch(0).position - _touchDown_pos);
                                    }
                                    inputContainer.hasTouchDown = true;
                                    _touchDown_pos = Input.GetTouch(0).position;
                                    // Once the finger has swiped, lifting it no longer counts as a
                                    // tap.
                                    _hasTouchDown = false;
                                }
                                break;
                        	case TouchPhase.Ended:
                        	case TouchPhase.Canceled:
                        		// check for down pressed
                                if(_hasTouchDown){
                                    inputContainer.jump = true;
                                    _hasTouchDown = false;
                                }
                                break;
                            }
					}
				}
			}
		}
	}

}
