/*
 * Back button for the bundles panel. While a wheel is turning or a level was just completed or
 * left, it only plays the back sound and refocuses with index -1. Otherwise it hides the panel and
 * shows the configured menu.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_BundlesBack : EventHandler_MenuCall
	{
		internal bool blocked = false;
		
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				if(!blocked) {
					switch(PanelManager_Bundles.State) {
					case PanelManager_Bundles.MenuState.TurnWheel:
					case PanelManager_Bundles.MenuState.CompleteLevel:
					case PanelManager_Bundles.MenuState.InterruptLevel:
						AudioManager.PlaySound(AudioClipsGUI.buttonBack);
						PanelManager_Bundles.FocusOnWheel(-1, false, false);
						break;
					default:
						PanelManager_Bundles.State = PanelManager_Bundles.MenuState.Hidden;
					
						AudioManager.PlaySound(AudioClipsGUI.buttonBack);
						// The back sound was already played above, so this makes the base skip its
						// own sound; the base sets the flag back to true on this same press.
						_playSound = false;
					
						base.OnPointerUp(p);
						break;
					}
				}
			}
		}
	}
}
