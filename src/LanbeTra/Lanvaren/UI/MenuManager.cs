/*
 * Routes menu requests to the MenuSlide windows and closes the previous window whenever a new one
 * is shown. ShowMenu(CalledMenu) records the request in _newMenu and maps it to the static slot
 * each MenuSlide filled in its Awake. It then calls the protected overload, which closes the old
 * window and opens the new one. _activeMenu is set only after that, so the overload still sees the
 * menu being left. Leaving FadeLevel for Hud delays the HUD through a coroutine run on the stored
 * instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LanbeTra.ControlFreak;
using LanbeTra.GameKit;

namespace LanbeTra.Lanvaren.UI
{
    public class MenuManager : MonoBehaviour
	{
		private static MenuSlide _currentMenu;

		private static CalledMenu _bufferedMenu;
		public static CalledMenu BufferedMenu
		{
			get { return _bufferedMenu; }
			set { _bufferedMenu = value; }
		}

		public static MenuSlide mainMenu;
		public static MenuSlide optionsMenu;
		public static MenuSlide creditsMenu;
		public static MenuSlide levelSelectMenu;
		public static MenuSlide tutorialMenu;
		public static MenuSlide hudMenu;
		public static MenuSlide pauseMenu;
		public static MenuSlide congratsMenu;
		public static MenuSlide popUpQuit;
		public static MenuSlide popUpRestore;
		public static MenuSlide levelFader;
		public static MenuSlide dataFader;
		public static MenuSlide endMenu;
		public static MenuSlide achievementsMenu;

		/// STARTING THREADS
		public static MenuManager _instance;

		private static CalledMenu _activeMenu = CalledMenu.OBBData;
		private static CalledMenu _newMenu = CalledMenu.OBBData;

		private static bool debug_Manager = false;
		public void Awake()
		{
			_instance = this;
		}

        /// <summary>
        /// Instead directly show a menu, you can buffer one if it might come into conflict with the current one
        /// </summary>
        public static void BufferMenuCall(CalledMenu menu)
        {
			// Only one menu can be buffered, and a later call overwrites an earlier one.
			// MenuSlide.Start shows it once a window of that type starts, which lets a menu be
			// queued across a scene load.
			_bufferedMenu = menu;
        }

        /// <summary>
        /// ShowBufferedMenu should be called in the update loop of your menu only if you want to STOP current menu from showing
        /// </summary>
        public static void ShowBufferedMenu()
        {	
            ShowMenu(_bufferedMenu);
            // Cleared after showing, so another window of the same type starting later does not
            // show it a second time.
            BufferedMenu = CalledMenu.None;
		}


		/// <summary>
		///
		/// SHOW MAIN MENU METHODS
		/// 
		/// </summary>
        public static void ShowMenu(CalledMenu menu)
        {
			_newMenu = menu;
			
			// A type with no case here leaves every window as it is, but is still recorded in
			// _activeMenu below.
			switch(menu)
			{
			case CalledMenu.Main: 
				ShowMenu(mainMenu);
				break;
				
			case CalledMenu.Options: 
				if (debug_Manager) { Debug.Log("Show Achievents"); }
				ShowMenu(optionsMenu);
				break;
				
			case CalledMenu.Credits: 
				if (debug_Manager) { Debug.Log("Show Credits"); }
				ShowMenu(creditsMenu);
				break;

			case CalledMenu.LevelSelect: 				
				if (debug_Manager) { Debug.Log("Show LevelSelect"); }
                ShowMenu(levelSelectMenu);					
				break;
				
			case CalledMenu.Tutorial: 
				if (debug_Manager) { Debug.Log("Show Tutorial"); }
				// The tutorial needs to know it came from pause to return there; the pause menu
				// reopened by a tutorial is InGame.
				TutorialManager.EnteredFromPause = (_activeMenu == CalledMenu.Pause || _activeMenu == CalledMenu.InGame);
				ShowMenu(tutorialMenu);
				break;

			case CalledMenu.Hud: 
				if (debug_Manager) { Debug.Log("Show Hud"); }
				ShowMenu(hudMenu);			
				break;
				
			case CalledMenu.Pause: 
				// Pause shows nothing while the game is already paused, though _activeMenu still
				// becomes Pause. InGame opens the same window without pausing.
				if (!GameStateManager.pauseGame)
				{
					if (debug_Manager) { Debug.Log("Show PauseManu"); }
					LevelManager.PauseLevel(true);
					ShowMenu(pauseMenu);					
				}
				break;
			
			case CalledMenu.InGame: 
				if (debug_Manager) { Debug.Log("Show Ingame"); }
				ShowMenu(pauseMenu);
				break;

			case CalledMenu.Congrats: 
				if (debug_Manager) { Debug.Log("Show Congrats"); }
				ShowMenu(congratsMenu);					
				break;
				
			case CalledMenu.Quit: 
				if (debug_Manager) { Debug.Log("Show PopQuit"); }
				ShowMenu(popUpQuit);					
				break;

			case CalledMenu.Restore: 
				if (debug_Manager) { Debug.Log("Show PopRestore"); }
				ShowMenu(popUpRestore);					
				break;

			case CalledMenu.FadeLevel: 
				if (debug_Manager) { Debug.Log("Show LevelFader"); }
				ShowMenu(levelFader);					
				break;

			case CalledMenu.GameComplete:
				if (debug_Manager) { Debug.Log("Show GameComplete"); }
				ShowMenu(endMenu);
				break;

			case CalledMenu.OBBData:
				if (debug_Manager) { Debug.Log("Show OBBData"); }
				ShowMenu(dataFader);
				break;

			case CalledMenu.Achievments:
				if (debug_Manager) { Debug.Log("Show Achievents"); }
				ShowMenu(achievementsMenu);
				break;
			}

			_activeMenu = menu;
        }

		protected static void ShowMenu(MenuSlide menu)
		{
			bool delayMenuShow = false; 
			bool delayForAfxOnly = false; 

			// Only the FadeLevel-to-Hud change is delayed. Both flags are set together, so a
			// delayed show always goes through DelayHud.
			if ((_activeMenu == CalledMenu.FadeLevel) && (_newMenu == CalledMenu.Hud))
			{	
				delayMenuShow = true;
				delayForAfxOnly = true;
			}

			// Basically closes the current menu
			if (null != _currentMenu)
			{
				_currentMenu.SetActive(false);
			}
 
			// Open new menu
			_currentMenu = menu;
			if (!delayMenuShow)
			{
				if (_newMenu == CalledMenu.Hud)
				{
					LevelManager.UnpauseLevelDelayed(1f);
				}
				_currentMenu.SetActive(true);
			}
			else
			{
				// Delay the real showing of the Hud by some seconds
				if (delayForAfxOnly)
				{
					// Coroutines need a MonoBehaviour, so the static method runs this one on the
					// instance stored in Awake.
					_instance.StartCoroutine(_instance.DelayHud());
				}
			}
		}
		private IEnumerator DelayHud() 
		{ 
			// Opens the HUD 1.2 s after the request and unpauses the level a further second later,
			// 2.2 s in total. It opens whatever _currentMenu holds at that moment.
			yield return new WaitForSeconds(1.2f);
			LevelManager.UnpauseLevelDelayed(1f);
			_currentMenu.SetActive(true);
		}

		public static void FadeOutLevelSelect()
		{
			// Closes the level select window directly, leaving _currentMenu and _activeMenu
			// unchanged.
			levelSelectMenu.SetActive(false);
		}
    }
}
