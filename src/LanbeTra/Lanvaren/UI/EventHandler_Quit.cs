/*
 * Quit button that plays the confirm sound, saves progress to file and quits through
 * GameStateManager, then lets the hardware-button base handle the release.
 */
using UnityEngine;

using UnityEngine.EventSystems;

using LanbeTra.GameKit;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_Quit : InputHandler_HardwareButton
	{	
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
				GameProgressData.SaveDataToFile();
				
				GameStateManager.QuitApplication();
				
				base.OnPointerUp(p);
			}
			
		}
	}
}
