/*
 * Drives a menu animator through its integer "State" parameter to zoom the level selection in and
 * out and to play unlock and lock-denial states. SetActive maps PanelManager_Bundles.State to a
 * zoom state and blocks or unblocks bundle navigation. It then opens or closes the slide and its
 * hardware input handlers directly, without calling base.SetActive.
 */
using LanbeTra.ControlFreak;
using System.Collections;
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
	public class MenuSlideZoom : MenuSlide
	{
		private bool debug_Zoom = false;
		
		/// <summary>
		/// Values written here are ZoomState members cast to int.
		/// </summary>
		public int State
		{
			get
			{
				return _menuAnimator.GetInteger ("State");
			}
			set
			{
				_menuAnimator.SetInteger ("State", value);
			}
		}

		/// <summary>
		/// A direction other than In or Out leaves State unchanged.
		/// </summary>
		public virtual void Zoom(ZoomDirection zoomDirection)
		{
			switch (zoomDirection)
			{
				case ZoomDirection.In:
					State = (int)ZoomState.ZoomIn;
					break;
				case ZoomDirection.Out:
					State = (int)ZoomState.ZoomOut;
					break;
			}
		}

		public virtual void Unlock(bool unlock)
		{
			if (unlock)
			{
				// One second after the unlock state is set, the coroutine switches State to
				// ZoomIn.
				StartCoroutine(WaitForUnlockAnimEnd());
				State = (int) ZoomState.UnlockLevel;
			}
			else
			{
				StartCoroutine(WaitForLockDenialAnimEnd());
				State = (int) ZoomState.LockDenial;
			}
		}
		
		private IEnumerator WaitForUnlockAnimEnd()
		{
			yield return new WaitForSeconds (1);
			
			State = (int) ZoomState.ZoomIn;
		}

		/// <summary>
		/// Only waits, so LockDenial stays in place until something else sets State.
		/// </summary>
		private IEnumerator WaitForLockDenialAnimEnd()
		{
			yield return new WaitForSeconds (1);
		}

		public override void SetActive(bool activate)
		{
			if(debug_Zoom)
				Debug.Log("Activate Level Select Menu: " + activate);
			
			//Set camera state to the main menu's state
			switch (PanelManager_Bundles.State) 
			{
				case PanelManager_Bundles.MenuState.InterruptLevel:
					PanelManager_Bundles.Instance.BlockBundleNavigationInput(false);
					State = (int)ZoomState.ZoomIn;
					break;
				// CompleteLevel leaves navigation blocking as it already was.
				case PanelManager_Bundles.MenuState.CompleteLevel:
					State = (int)ZoomState.ZoomIn;
					break;
				case PanelManager_Bundles.MenuState.TurnWheel:
					PanelManager_Bundles.Instance.BlockBundleNavigationInput(false);
					State = (int)ZoomState.ZoomIn;
					break;
				case PanelManager_Bundles.MenuState.GoToLevel:
					PanelManager_Bundles.Instance.BlockBundleNavigationInput(true);
					State = (int)ZoomState.GoToLevel;
					break;
				case PanelManager_Bundles.MenuState.ChooseWheel:
					PanelManager_Bundles.Instance.BlockBundleNavigationInput(false);
					State = (int)ZoomState.ZoomOut;
					break;
				case PanelManager_Bundles.MenuState.Hidden:
					PanelManager_Bundles.Instance.BlockBundleNavigationInput(true);
					State = (int)ZoomState.Main;
					break;
				// Other states change neither State nor navigation blocking.
				default:
					break;
			}
			
			// IsOpen is set here directly, so nothing from the base SetActive runs for this slide.
			IsOpen = activate;
			
			// Each hardware input handler gets the same activation flag as the slide.
			if(hardwareInputHandlers != null)
				for(int i = 0; i < hardwareInputHandlers.Length; i++)
					hardwareInputHandlers[i].SetActive(activate);
		}
	}
}
