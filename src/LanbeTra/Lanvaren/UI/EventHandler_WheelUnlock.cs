/*
 * Like the wheel focus button, except it passes true as the second FocusOnWheel argument for its
 * wheel index.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_WheelUnlock : InputHandler_HardwareButton
	{
		public int wheelIndex;
	
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				
				PanelManager_Bundles.FocusOnWheel(wheelIndex, true, false);
				
				base.OnPointerUp(p);
			}
		}
		
		public override void OnSelect (BaseEventData eventData) {
			base.OnSelect (eventData);
		}
	}
}
