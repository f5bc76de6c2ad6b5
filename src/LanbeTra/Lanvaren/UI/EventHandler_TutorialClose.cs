/*
 * Close button for the tutorial that returns to the in-game menu when the tutorial was opened from
 * pause, and to the HUD otherwise.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_TutorialClose : EventHandler_MenuCall
	{
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				if(TutorialManager.EnteredFromPause) {
					calledMenu = CalledMenu.InGame;
				}
				else {
					calledMenu = CalledMenu.Hud;
				}
				
				base.OnPointerUp(p);
			}
		}
	}
}
