/*
 * Pause button that comes as a controller-image variant and a touch-image variant, each showing
 * only when its input mode applies. The controller mode applies when a controller is connected,
 * the debug display is on or the build is console-only. Start, and every Update while input is
 * registered, re-evaluate visibility. The base Update only runs while this variant is shown, so a
 * hidden variant does not react to hardware input.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_Pause : EventHandler_MenuCall
	{
		public bool controllerDisplayForDebug = false;
		
		public bool isControllerImage;
		
		public Image buttonImage;
		public Selectable buttonSelectable;
		
		public CanvasGroup menuGroup;
		
		/// <summary>
		/// Starts as true, so a variant that does not match is switched off on the first check. The
		/// branches compare against this flag, so the image and selectable are only touched when
		/// visibility actually changes.
		/// </summary>
		private bool _isShown = true;
		
		//CONTROLLER
		public void Start() 
		{
			CheckActivity();
		}
		
		public override void Update()
		{
			if(registerInput) {
				CheckActivity();
				
				if(_isShown) {
					base.Update();
				}
			}
		}
		
		/// <summary>
		/// The controller image shows when a controller is connected, the debug display is on or the
		/// build is console-only; the touch image shows in the opposite case.
		/// </summary>
		private void CheckActivity() {
			if(isControllerImage) {
				if(!_isShown && (ControlFreak.ControlFreak.GetControllerConnection() || controllerDisplayForDebug || ControllerManager.Instance.consoleOnlyNoTouch)) {
					_isShown = true;
					buttonImage.enabled = true;
					buttonSelectable.interactable = true; 
					buttonSelectable.enabled = true; 
				}
				else if(_isShown && !ControlFreak.ControlFreak.GetControllerConnection() && !controllerDisplayForDebug && !ControllerManager.Instance.consoleOnlyNoTouch) {
					_isShown = false;
					buttonImage.enabled = false;
					buttonSelectable.interactable = false; 
					buttonSelectable.enabled = false; 
				}
			}
			else {
				if(!_isShown && !ControlFreak.ControlFreak.GetControllerConnection() && !controllerDisplayForDebug && !ControllerManager.Instance.consoleOnlyNoTouch) {
					_isShown = true;
					buttonImage.enabled = true;
					buttonSelectable.interactable = true; 
					buttonSelectable.enabled = true; 
				}
				else if(_isShown) {
					if(ControlFreak.ControlFreak.GetControllerConnection() || controllerDisplayForDebug || ControllerManager.Instance.consoleOnlyNoTouch) {
						_isShown = false;
						buttonImage.enabled = false;
						buttonSelectable.interactable = false; 
						buttonSelectable.enabled = false; 
					}
				}
			}
		}
	}
}
