/*
 * Turns touch swipes, mouse drags, a gamepad's left stick and A/B buttons, and the arrow, Return
 * and Escape keys into directional and confirm/cancel events, plus a connect/disconnect event for
 * the gamepad. The component disables itself in Awake, so nothing is scanned until
 * ActivateInputScan(true) is called. Each Update first reports a change of
 * ControllerManager.ControllerConnected, then reads exactly one of touch, gamepad or mouse, and
 * finally checks the keyboard whatever source was used. The touch-start position and the
 * per-direction latches carry over between frames and are cleared by ResetDynamicFlags.
 */
using UnityEngine;
using LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.UI
{
	public class SlideInputHelper : MonoBehaviour {

		public event SlideInputHandler leftInputEvent;
		public event SlideInputHandler rightInputEvent;
		public event SlideInputHandler upInputEvent;
		public event SlideInputHandler downInputEvent;
		public event SlideInputHandler cancelInputEvent;
		public event SlideInputHandler confirmInputEvent;
		public event ControllerConnectHandler controllerConnectEvent;

		/// <summary>
		/// Each Register/Unregister pair only adds or removes a handler on the matching event;
		/// removing a handler that was never added leaves the event as it was.
		/// </summary>
		public void RegisterForLeftInputEvent(SlideInputHandler handler)
		{
			leftInputEvent+= handler;
		}
		
		public void UnregisterFromLeftInputEvent(SlideInputHandler handler)
		{
			leftInputEvent-= handler;
		}
		
		public void RegisterForRightInputEvent(SlideInputHandler handler)
		{
			rightInputEvent += handler;
		}
		
		public void UnregisterFromRightInputEvent(SlideInputHandler handler)
		{
			rightInputEvent-= handler;
		}

		public void RegisterForUpInputEvent(SlideInputHandler handler)
		{
			upInputEvent += handler;
		}
		
		public void UnregisterFromUpInputEvent(SlideInputHandler handler)
		{
			upInputEvent-= handler;
		}

		public void RegisterForDownInputEvent(SlideInputHandler handler)
		{
			downInputEvent += handler;
		}
		
		public void UnregisterFromDownInputEvent(SlideInputHandler handler)
		{
			downInputEvent-= handler;
		}
		
		public void RegisterForCancelInputEvent(SlideInputHandler handler)
		{
			cancelInputEvent+= handler;
		}
		
		public void UnregisterFromCancelInputEvent(SlideInputHandler handler)
		{
			cancelInputEvent-= handler;
		}
		
		public void RegisterForConfirmInputEvent(SlideInputHandler handler)
		{
			confirmInputEvent+= handler;
		}
		
		public void UnregisterFromConfirmInputEvent(SlideInputHandler handler)
		{
			confirmInputEvent-= handler;
		}


		public void RegisterForControllerConnectEvent(ControllerConnectHandler handler)
		{
			controllerConnectEvent+= handler;
		}
		
		public void UnregisterFromControllerConnectEvent(ControllerConnectHandler handler)
		{
			controllerConnectEvent-= handler;
		}

		/// <summary>
		/// Seconds a held stick direction stays latched before it may fire again.
		/// </summary>
		public float automaticResetTime = 0.8f;
		
		private bool _controllerIsConnected;
		
		public bool ControllerIsConnected {
			get {
				return _controllerIsConnected;
			}
		}
		
		/// <summary>
		/// Minimum horizontal travel in pixels for a swipe or drag to count, set in Awake to one
		/// fiftieth of the screen width, e.g. 38.4 px on a 1920-px-wide screen.
		/// </summary>
		float TOUCH_THRESH_X;
		
		/// <summary>
		/// Stick latches: a direction fires once, then stays silent until the flags are cleared by
		/// centring the stick or by automaticResetTime passing.
		/// </summary>
		bool _left;
		
		bool _right;
		
		bool _up;
		
		bool _down;

		/// <summary>
		/// Set when a touch or left click begins and cleared once a swipe fires, so one gesture
		/// raises at most one direction event.
		/// </summary>
		bool _hasTouchDown;

		float _touchDownX;

		float lastEventTime;
		
		void Awake()
		{
			TOUCH_THRESH_X = Screen.width/50f;
			
			enabled = false;
		}
		
		/// <summary>
		/// Turning scanning off also clears the latches and any pending touch start, so a gesture
		/// begun before scanning stopped cannot fire after it resumes.
		/// </summary>
		public void ActivateInputScan(bool doScan)
		{
			enabled = doScan;
			
			if(!doScan)
			{
				ResetDynamicFlags();
			}
		}

        void Update()
        {		
			// Only transitions are reported: controllerConnectEvent fires once when the state
			// changes, not every frame.
			if(ControllerManager.ControllerConnected)
			{
				if(!_controllerIsConnected)
				{
					_controllerIsConnected = true;
					if(null!=controllerConnectEvent)
					{
						controllerConnectEvent(true);
					}
				}
			}
			else
			{
				if(_controllerIsConnected)
				{
					_controllerIsConnected = false;
					if(null!=controllerConnectEvent)
					{
						controllerConnectEvent(false);
					}
				}
			}
			
			// Touch is read only without a gamepad, and only the first touch is used; the mouse
			// branch runs when there is neither a gamepad nor any touch.
			if(!_controllerIsConnected && Input.touchCount>0)
			{
				Touch theTouch = Input.GetTouch(0);
				
				switch(theTouch.phase)
				{
					case TouchPhase.Began:
					{
						_hasTouchDown = true;
						_touchDownX = theTouch.position.x;
						
						break;
					}
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
					{
						if(_hasTouchDown)
						{
							if(Mathf.Abs(theTouch.position.x-_touchDownX)>TOUCH_THRESH_X)
							{
								// A positive delta, the finger moving toward larger x, raises
								// leftInputEvent and a negative one raises rightInputEvent; mouse
								// drags use the same mapping.
								if(theTouch.position.x-_touchDownX>0)
								{
									if(null!=leftInputEvent)
									{
										leftInputEvent();
									}
								}
								else
								{
									if(null!=rightInputEvent)
									{
										rightInputEvent();
									}
								}
								
								// Clearing _hasTouchDown here makes the rest of this touch,
								// including its Ended phase, raise nothing further.
								ResetDynamicFlags();
							}
						}
						
						break;
					}
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
					{				
						if(_hasTouchDown)
						{
							if(Mathf.Abs(theTouch.position.x-_touchDownX)>TOUCH_THRESH_X)
							{
								if(theTouch.position.x-_touchDownX>0)
								{
									if(null!=leftInputEvent)
									{
										leftInputEvent();
									}
								}
								else
								{
									if(null!=rightInputEvent)
									{
										rightInputEvent();
									}
								}
							}
						}
						
						ResetDynamicFlags();
						
						break;
					}
				}
			}
			else if(_controllerIsConnected)
			{
				// B takes precedence over A, and a press of either skips stick handling for that
				// frame.
				if(ControlFreak.ControlFreak.GetButtonDown(ControllerButton.B, Player.P01))
				{
					if(null!=cancelInputEvent)
					{
						cancelInputEvent();
					}
				}
				else if(ControlFreak.ControlFreak.GetButtonDown(ControllerButton.A, Player.P01))
				{
					if(null!=confirmInputEvent)
					{
						confirmInputEvent();	
					}
				}
				else
				{
					// Once more than automaticResetTime has passed since the last stick event the
					// latches clear, so a stick held at 0.9 fires again and then roughly every 0.8
					// s.
					if(Time.time-lastEventTime > automaticResetTime)
					{
						ResetDynamicFlags();
					}
					
					float aX = ControlFreak.ControlFreak.GetAxis(ControllerAxis.LX, Player.P01);
					float aY = ControlFreak.ControlFreak.GetAxis(ControllerAxis.LY, Player.P01);
					
					// Only an exactly centred stick clears the latches; drift inside the 0.3 dead
					// zone leaves them set.
					if(aX==0&&aY==0)
					{
						ResetDynamicFlags();
					}
					else
					{
						// Horizontal wins over vertical: with aX 0.5 and aY 0.9 only the right
						// event fires. Unlike swipes, positive aX raises rightInputEvent and
						// positive aY raises upInputEvent.
						if(Mathf.Abs(aX) > 0.3f)
						{
							if(aX>0.3f&&!_right)
							{
								_right = true;
								
								if(null!=rightInputEvent)
								{
									rightInputEvent();
								}
								
								lastEventTime = Time.time;
							}
							else if(aX<-0.3f&&!_left)
							{
								_left = true;
								
								if(null!=leftInputEvent)
								{
									leftInputEvent();
								}
								
								lastEventTime = Time.time;
							}
						}
						else if(Mathf.Abs(aY) > 0.3f)
						{
							if(aY>0.3f&&!_up)
							{
								_up = true;
								
								if(null!=upInputEvent)
								{
									upInputEvent();
								}
								
								lastEventTime = Time.time;
							}
							else if(aY<-0.3f&&!_down)
							{
								_down = true;
								
								if(null!=downInputEvent)
								{
									downInputEvent();
								}
								
								lastEventTime = Time.time;
							}
						}
						
					}
				}
			}
			else
			{
				// Mouse mirrors touch: press records x, holding past the threshold fires once and
				// resets, release fires only if the drag had not fired yet. The right button
				// raises cancel only on a frame where the left button is not pressed, held or
				// released.
				if(Input.GetMouseButtonDown(0))
				{
					_hasTouchDown = true;
					_touchDownX = Input.mousePosition.x;
				}
				else if(Input.GetMouseButtonUp(0))
				{
					if(_hasTouchDown)
					{
						if(Mathf.Abs(Input.mousePosition.x-_touchDownX)>TOUCH_THRESH_X)
						{
							if(Input.mousePosition.x-_touchDownX>0)
							{
								if(null!=leftInputEvent)
								{
									leftInputEvent();
								}
							}
							else
							{
								if(null!=rightInputEvent)
								{
									rightInputEvent();
								}
							}
						}
						
						ResetDynamicFlags();
					}
				}
				else if(Input.GetMouseButton(0))
				{
					if(_hasTouchDown)
					{
						if(Mathf.Abs(Input.mousePosition.x-_touchDownX)>TOUCH_THRESH_X)
						{
							if(Input.mousePosition.x-_touchDownX>0)
							{
								if(null!=leftInputEvent)
								{
									leftInputEvent();
								}
							}
							else
							{
								if(null!=rightInputEvent)
								{
									rightInputEvent();
								}
							}
							
							ResetDynamicFlags();
						}
					}
				}
				else if(Input.GetMouseButtonDown(1))
				{
					if(null!=cancelInputEvent)
					{
						cancelInputEvent();
					}
				}
			}

			// Keys are read on release in an else-if chain, so at most one key event fires per
			// frame, checked in the order right, left, down, up, Return, Escape.
			if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				if(null!=rightInputEvent)
				{
					rightInputEvent();
				}
			}
			else if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				if(null!=leftInputEvent)
				{
					leftInputEvent();
				}
			}
			else if(Input.GetKeyUp(KeyCode.DownArrow))
			{
				if(null!=downInputEvent)
				{
					downInputEvent();
				}
			}
			else if(Input.GetKeyUp(KeyCode.UpArrow))
			{
				if(null!=upInputEvent)
				{
					upInputEvent();
				}
			}
			else if(Input.GetKeyUp(KeyCode.Return))
			{
				if(null!=confirmInputEvent)
				{
					confirmInputEvent();
				}
			}
			else if(Input.GetKeyUp(KeyCode.Escape))
			{
				if(null!=cancelInputEvent)
				{
					cancelInputEvent();
				}
			}
		}
		
		/// <summary>
		/// Clears all four direction latches and the pending touch or click start.
		/// </summary>
		private void ResetDynamicFlags()
		{
			_left = false;
			_right = false;
			_up = false;
			_down = false;
			
			_hasTouchDown = false;
			_touchDownX = 0;
		}
	}
}
