/*
 * Cheat button that runs GameProgressData.CheatFileData and then shows the configured menu. It can
 * be triggered by a pointer release or by L3 on player one's controller.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_CheatAll : EventHandler_MenuCall 
	{	
		public Image buttonImage;
		public Selectable buttonSelectable;
		
		public CanvasGroup menuGroup;
		
		private bool _cheat = false;
		
		//CONTROLLER
		public void Start() 
		{
			// When cheats are disallowed, the component, its image and its selectable are all
			// switched off, and _cheat stays false, so Update never fires it.
			if(!GameProgressManager.Instance.allowCheat) {
				this.enabled = false;
				buttonImage.enabled = false;
				buttonSelectable.interactable = false; 
				buttonSelectable.enabled = false; 
			}
			else {
				_cheat = true;
			}
		}
		
		public override void Update()
		{
			if(registerInput && _cheat) {
				if(LanbeTra.ControlFreak.ControlFreak.GetButtonDown(LanbeTra.ControlFreak.ControllerButton.L3, LanbeTra.ControlFreak.Player.P01)) {
					// Controller presses reuse the pointer path, passing no event data.
					OnPointerUp(null);
				}
			}

			base.Update();
		}

		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				GameProgressData.CheatFileData();
				
				base.OnPointerUp(p);
			}
		}
	}
}
