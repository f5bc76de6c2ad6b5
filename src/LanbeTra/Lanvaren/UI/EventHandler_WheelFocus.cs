/*
 * Button bound to one wheel index that asks the bundles panel to focus that wheel, with both flags
 * false, then lets the hardware-button base finish.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_WheelFocus : InputHandler_HardwareButton
	{
		public int wheelIndex;
	
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				
				PanelManager_Bundles.FocusOnWheel(wheelIndex, false, false);
				
				base.OnPointerUp(p);
			}
		}
		
		public override void OnSelect (BaseEventData eventData) {
			base.OnSelect (eventData);
		}
	}
}
