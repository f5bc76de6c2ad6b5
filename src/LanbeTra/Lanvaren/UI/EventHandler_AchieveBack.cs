/*
 * Back button that picks its target menu from whether a wheel was just perfected, then lets the
 * menu-call base play a sound and show that menu.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_AchieveBack : EventHandler_MenuCall
	{
		internal bool blocked = false;
		
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				if(!blocked) {
					if(LevelManager.JustPerfectedWheel == -1) {
						calledMenu = CalledMenu.Main;
					}
					else {
						PanelManager_Bundles.State = PanelManager_Bundles.MenuState.ChooseWheel;
						calledMenu = CalledMenu.LevelSelect;
					}
				
					// Setting this back to -1 means the next press falls back to the main menu.
					LevelManager.JustPerfectedWheel = -1;
				
					base.OnPointerUp(p);
				}
			}
		}
	}
}
