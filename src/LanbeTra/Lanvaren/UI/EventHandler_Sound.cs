/*
 * Sound on/off toggle that enables whichever of two texts matches GameProgressData.Sound. A static
 * reference to the last instance to run Awake lets ResetSound toggle and relabel from outside the
 * button.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_Sound : InputHandler_HardwareButton
	{
		public Text textOn, textOff;
		
		/// <summary>
		/// Assigned in Awake, so ResetSound may only be called once some instance has awoken.
		/// </summary>
		private static EventHandler_Sound _instance;
		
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
		/// Exactly one of the two texts is enabled, chosen from the stored sound setting.
		/// </summary>
		public void SetToogleText() 
		{
			if(GameProgressData.Sound) {
				textOn.enabled = true;
				textOff.enabled = false;
			}
			else {
				textOn.enabled = false;
				textOff.enabled = true;
			}
		}
		
		/// <summary>
		/// Toggles the sounds, then refreshes the label to the new state.
		/// </summary>
		public static void ResetSound()
		{
			AudioManager.Instance.ToggleSounds();
			_instance.SetToogleText();
		}
		
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
				AudioManager.Instance.ToggleSounds();
				
				SetToogleText();
				
				base.OnPointerUp(p);
			}
		}
	}
}
