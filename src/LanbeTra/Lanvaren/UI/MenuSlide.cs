using LanbeTra.ControlFreak;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	/// <summary>
	/// Pretty much all menus are just separate windows that can slide into the viewport.
	/// MenuSlide handles this "sliding" by playing an animation clip
	/// </summary>
	public class MenuSlide : MonoBehaviour
	{
		public CalledMenu menuType;
		public Selectable entrySelectable;
		public Selectable fakeSelectable;
		public InputHandler_HardwareButton[] hardwareInputHandlers;

		public bool IsOpen
		{
			// Open state lives in the animator's "IsOpen" bool, which drives the slide animation.
			get { return _menuAnimator.GetBool("IsOpen"); }
			set { _menuAnimator.SetBool("IsOpen", value); }
		}

		private static bool _isGameStart = true;
		protected bool _deactiveWhenHidden = true;

		protected Animator _menuAnimator;
		protected CanvasGroup _canvasGroup;		

		protected float _closedTime;

		private static bool _isInitialSelect = true;

		// Dev debugging
		private bool debug_Slide = false;

		/// <summary>
		/// Initialization routines
		/// </summary>
		public virtual void Awake () 
		{
			_menuAnimator = GetComponent<Animator>();
			_canvasGroup = GetComponent<CanvasGroup>();

			RectTransform rt = GetComponent<RectTransform>();
			// Zeroed offsets stretch the menu to fill its parent.
			rt.offsetMax = rt.offsetMin = new Vector2(0, 0);

			switch (this.menuType)
			{
			case CalledMenu.Main: 
				MenuManager.mainMenu = this;
				break;
			
			case CalledMenu.Options: 
				MenuManager.optionsMenu = this;
				break;

			case CalledMenu.Credits:
				MenuManager.creditsMenu = this;
				break;

			case CalledMenu.LevelSelect: 
				// Level select stays active when hidden, so FadeOutLevelSelect only slides it out.
				_deactiveWhenHidden = false;
				MenuManager.levelSelectMenu = this;
				break;

			case CalledMenu.Hud:
				MenuManager.hudMenu = this;
				break;

			case CalledMenu.Pause:
				MenuManager.pauseMenu = this;
				break;

			case CalledMenu.Tutorial:
				MenuManager.tutorialMenu = this;
				break;
				
			case CalledMenu.Congrats:
				MenuManager.congratsMenu = this;
				break;
			
			case CalledMenu.Quit:
				MenuManager.popUpQuit = this;
				break;
				
			case CalledMenu.Restore:
				MenuManager.popUpRestore = this;
				break;
				
			case CalledMenu.FadeLevel:
				MenuManager.levelFader = this;
				break;

			case CalledMenu.OBBData:
				MenuManager.dataFader = this;
				break;

			case CalledMenu.GameComplete:
				MenuManager.endMenu = this;
				break;

			case CalledMenu.Achievments:
				MenuManager.achievementsMenu = this;
				break;
			}

			// Turn input of for all handlers
			if (hardwareInputHandlers != null)
			{
				foreach (InputHandler_HardwareButton input in this.hardwareInputHandlers)
				{
					input.SetActive(false);
				}
			}
		}

		public virtual void Start() 
		{
			// Only the first OBBData menu of a run opens itself; all other menus start hidden.
			if (menuType == CalledMenu.OBBData && _isGameStart)
			{
				_isGameStart = false;
				MenuManager.ShowMenu(CalledMenu.OBBData);
			}
			else
			{
				HideMenu(true);
			}

			// Checked after hiding, so a menu buffered before a scene load opens as soon as it
			// starts.
			if (MenuManager.BufferedMenu == menuType)
			{
				MenuManager.ShowBufferedMenu();
			}
		}

		/// <summary>
		/// Blocking all input of the menu
		/// </summary>
		public virtual void BlockInput(bool block)
		{
			if (hardwareInputHandlers != null)
			{
				foreach(InputHandler_HardwareButton input in this.hardwareInputHandlers)
				{
					input.registerInput = !block;
				}
			}
		}

		/// <summary>
		/// Showing the menu with "ShowMenu()" triggers the method "SetActive" with the corresponding
		/// parameter to either activate in deactivate the window.
		/// `true` activates the window and `false` deactivates the window.
		/// </summary>
		public virtual void SetActive(bool activate)
		{
			// Activate - Immediately
			if (activate)
			{
				HideMenu(false);
				// Update only runs while closing, waiting for the slide-out to end.
				enabled = false;
			}
			// Deactive - Just recored the time for now
			else
			{
				// The close time lets Update hide the object one second after the slide-out
				// starts.
				_closedTime = Time.time;
				enabled = true;
			}
			
			IsOpen = activate;  
			_canvasGroup.blocksRaycasts = _canvasGroup.interactable = activate;

			// Turn input on or off for all handlers
			if (hardwareInputHandlers != null)
			{
				foreach (InputHandler_HardwareButton input in this.hardwareInputHandlers)
				{
					input.SetActive(activate);
				}
			}

			// Select "primary" element of the menu automatically, so player doesn't have to select it manually
			if (activate && null != entrySelectable && 
				ControlFreak.ControlFreak.GetControllerConnection())
			{
				// Select the fake selectable only once, to prevent the player
				// to use loops to navigate between the same elements
				if (_isInitialSelect && fakeSelectable != null)
				{
					fakeSelectable.Select();
					_isInitialSelect = false;
				}
				entrySelectable.Select();
			}
		}

		protected virtual void HideMenu(bool hide)
		{
			// Menus with _deactiveWhenHidden false stay active and are only slid out.
			if (_deactiveWhenHidden) { gameObject.SetActive(!hide); }
		}

		public void Update()
		{
			// To deactivate menu windows, it waits until the slide-out animation is ended
			// Usually, one second is enough
			if (!IsOpen && Time.time - _closedTime > 1f)
			{
				HideMenu(true);
				enabled = false;
			}
		}
	}
}
