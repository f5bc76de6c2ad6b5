/*
 * Reset button that wipes saved progress, resets the bundles panel and the tutorials, refreshes
 * the tutorial toggle label, then shows the configured menu.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_Reset : EventHandler_MenuCall
	{
		public override void OnPointerUp(PointerEventData p) {
			if (registerInput && Input.touchCount < 2) {
				GameProgressData.ResetFileData();
				PanelManager_Bundles.Instance.Reset();
				
				TutorialManager.ResetTutorials();
				EventHandler_Tutorials.ResetTutorials();
				
				base.OnPointerUp(p);
			}
			
		}
	}
}
