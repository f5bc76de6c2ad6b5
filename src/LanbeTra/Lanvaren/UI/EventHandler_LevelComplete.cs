/*
 * Continue button after a level. It cuts short any running congratulations animation, marks the
 * bundles panel as coming from a completed level and loads the menu scene, passing true.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_LevelComplete : InputHandler_HardwareButton {
		protected bool debug_LevelComplete = false;
		
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				if(MenuSlideCongrats.CongratsAnimRunning) {
					MenuSlideCongrats.InterruptCongratsAnim();
				}
				
				AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
				PanelManager_Bundles.State = PanelManager_Bundles.MenuState.CompleteLevel;
				LevelManager.LoadMenuScene(true);
				
				base.OnPointerUp(p);
			}
			
		}
	}
}
