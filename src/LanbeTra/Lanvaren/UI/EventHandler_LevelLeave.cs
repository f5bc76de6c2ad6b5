/*
 * Leave button inside a level. It plays the back sound, marks the bundles state as an interrupted
 * level and loads the menu scene, passing false where the completion button passes true.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_LevelLeave : InputHandler_HardwareButton {
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				AudioManager.PlaySound(AudioClipsGUI.buttonBack);				
				PanelManager_Bundles.State = PanelManager_Bundles.MenuState.InterruptLevel;
				LevelManager.LoadMenuScene(false);
				
				base.OnPointerUp(p);
			}
			
		}
	}
}
