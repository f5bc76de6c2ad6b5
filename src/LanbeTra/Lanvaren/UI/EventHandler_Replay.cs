/*
 * Replay button that reloads the current level, then lets the menu-call base show the configured
 * menu.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_Replay : EventHandler_MenuCall
	{
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				LevelManager.ReloadCurrentLevel();
				
				base.OnPointerUp(p);
			}
			
		}
	}
}
