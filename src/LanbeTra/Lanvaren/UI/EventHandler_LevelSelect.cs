/*
 * Button that switches the bundles panel into wheel selection before the menu-call base plays a
 * sound and shows the configured menu.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_LevelSelect : EventHandler_MenuCall
	{
		public override void OnPointerUp(PointerEventData p)
		{
			if (registerInput && Input.touchCount < 2) {
				PanelManager_Bundles.State = PanelManager_Bundles.MenuState.ChooseWheel;
				
				base.OnPointerUp(p);
			}
		}
		
		public override void OnSelect (BaseEventData eventData) {
			base.OnSelect (eventData);
		}
	}
}
