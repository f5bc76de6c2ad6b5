using LanbeTra.ControlFreak;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	/// <summary>
	/// Addon to UI buttons which also bind an action to a certain hardware button
	/// </summary>
	public class InputHandler_HardwareButton : MonoBehaviour, ISelectHandler, IPointerUpHandler, ISubmitHandler
	{
		public bool isReturn;
		public bool isPause;
		public bool isBack;

		public bool registerInput;
		public bool blockDoubleInput;

		private bool debug_HButton;
		
		public virtual void SetActive(bool activeUpdate)
		{
			registerInput = activeUpdate;
			enabled = activeUpdate;
		}

		/// <summary>
		/// Since Unity UI generally doesn't like gamepad input we're doing it ourselves
		/// </summary>
		public virtual void Update()
		{
			// A flag set by a press is consumed here on the next frame, so one press cannot fire
			// twice across Update and OnSubmit.
			if (blockDoubleInput)
			{
				blockDoubleInput = false;
				return;
			}

			if (registerInput)
			{
				if (isBack || isPause || isReturn)
				{
					// Only back, pause and return buttons react to hardware; START, SELECT, B and
					// Escape all route to the same OnPointerUp.
					if (ControlFreak.ControlFreak.GetControllerConnection())
					{	
						if (ControlFreak.ControlFreak.GetButtonDown(ControllerButton.START, Player.P01) ||
							ControlFreak.ControlFreak.GetButtonDown(ControllerButton.SELECT, Player.P01) ||
							ControlFreak.ControlFreak.GetButtonDown(ControllerButton.B, Player.P01))
						{
							blockDoubleInput = true;
							this.OnPointerUp(null);
						}
					}

					if (Input.GetKeyDown(KeyCode.Escape))
					{	
						blockDoubleInput = true;
						this.OnPointerUp(null);
					}
				}
			}
		}

		/// <summary>
		/// Other interface implementations
		/// </summary>
		public virtual void OnSubmit(BaseEventData d)
		{
			// Submit is ignored on pause handlers, so confirming a button never opens the pause
			// menu.
			if (registerInput && !isPause && !blockDoubleInput)
			{	
				blockDoubleInput = true;
				this.OnPointerUp(null);
			}
		}

		/// <summary>
		/// Subclasses put the button action here; hardware input calls it with a null event.
		/// </summary>
		public virtual void OnPointerUp(PointerEventData p) {}

		public virtual void OnSelect(BaseEventData eventData)
		{
			// Selecting a UI element blocks axis-driven selection in the controller manager.
			ControllerManager.FlagAxisSelectionBlock(true);
		}
	}
}
