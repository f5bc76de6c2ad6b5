/*
 * Download button that asks its slide, when one is assigned, to start the OBB download, then lets
 * the hardware-button base handle the release.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_DownloadOBB : InputHandler_HardwareButton
	{
		public MenuSlideOBB obbSlide;
		
		internal bool blocked = false;
		
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				if(null != obbSlide) {
					obbSlide.OnDownload();
				}
				
				base.OnPointerUp(p);
			}
		}
	}
}
