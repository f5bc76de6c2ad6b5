/*
 * Base for buttons that open a menu. After the hardware-button base handles the release, it plays
 * a pause, back or confirm sound and asks MenuManager to show calledMenu. Subclasses set
 * calledMenu or other state first and then call this.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_MenuCall : InputHandler_HardwareButton
	{
		public CalledMenu calledMenu;

		protected bool debug_MenuCall = false;
		
		/// <summary>
		/// A subclass that already played a sound sets this to false; exactly one sound is then
		/// skipped and the flag returns to true.
		/// </summary>
		protected bool _playSound = true;
		
		public override void Update()
		{
			base.Update();
		}
		
		public override void OnPointerUp(PointerEventData p)
		{
			base.OnPointerUp(p);
			
			if (registerInput && Input.touchCount < 2) {
				
				if(_playSound) {
					if(isPause) {
						AudioManager.PlaySound(AudioClipsGUI.pauseGame_Activate);
					}
					else if(isBack) {
						AudioManager.PlaySound(AudioClipsGUI.buttonBack);
					}
					else {
						AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
					}
				}
				else {
					_playSound = true;
				}
		
				MenuManager.ShowMenu(calledMenu);
			}
		}
		
		public override void OnSelect (BaseEventData eventData) {
			base.OnSelect (eventData);
		}
	}
}
