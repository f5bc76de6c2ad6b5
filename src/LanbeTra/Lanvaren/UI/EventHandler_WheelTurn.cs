/*
 * Arrow button that turns its wheel manager's wheel in the configured direction, Right by default,
 * then lets the hardware-button base finish.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_WheelTurn : InputHandler_HardwareButton
	{	
		public WheelTurnDirection turnDirection = WheelTurnDirection.Right;
		
		public PanelManager_Wheel wheelManager;
		
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				
				wheelManager.TurnWheel(turnDirection, false);
				
				base.OnPointerUp(p);
			}
		}
	}
}
