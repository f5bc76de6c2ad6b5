/*
 * Tutorials on/off toggle that flips TutorialManager's setting and enables whichever of two texts
 * matches TutorialOn. A static reference to the last instance to run Awake lets the reset button
 * refresh the label.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_Tutorials : InputHandler_HardwareButton
	{
		public Text textOn, textOff;
		
		private static EventHandler_Tutorials _instance;
		
		public void Awake() 
		{
			_instance = this;
		}
		
		// Use this for initialization
		public void Start() 
		{
			SetToogleText();
		}
		
		/// <summary>
		/// Only refreshes the label; the reset button calls TutorialManager.ResetTutorials first so
		/// the label reads the new state. This needs Awake to have run on some instance.
		/// </summary>
		public static void ResetTutorials()
		{
			_instance.SetToogleText();
		}
		
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
				TutorialManager.ToggleTutorials();
			
				SetToogleText();
				
				base.OnPointerUp(p);
			}
		}
		
		public void SetToogleText() 
		{
			if(TutorialManager.TutorialOn) {
				textOn.enabled = true;
				textOff.enabled = false;
			}
			else {
				textOn.enabled = false;
				textOff.enabled = true;
			}
		}
	}
}
