/*
 * Start button for the chosen wheel. It is ignored while the bundles panel reports itself blocked;
 * otherwise it sets the GoToLevel state and has the wheel manager load the level.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_LevelLoad : InputHandler_HardwareButton {
		public PanelManager_Wheel wheelManager;
		
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2 && !PanelManager_Bundles.IsBlocked) {	
				AudioManager.PlaySound(AudioClipsGUI.startLevel);
				PanelManager_Bundles.State = PanelManager_Bundles.MenuState.GoToLevel;
				wheelManager.LoadLevel();
				
				base.OnPointerUp(p);
			}
		}
	}
}
