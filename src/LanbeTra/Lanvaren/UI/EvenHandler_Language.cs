/*
 * On release, if registerInput is set and fewer than two touches are down, plays the confirm
 * sound, switches to the next language, then runs base handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LanbeTra.Lanvaren;

namespace LanbeTra.Lanvaren.UI
{
	public class EvenHandler_Language : InputHandler_HardwareButton
	{
		public override void OnPointerUp(PointerEventData p)
		{
			if (registerInput && (Input.touchCount < 2))
			{
				AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
				LanguageManager.SetNextLanguage();
				
				base.OnPointerUp(p);
			}
		}
	}
}
