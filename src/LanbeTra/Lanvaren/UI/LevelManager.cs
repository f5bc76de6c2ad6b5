using System.Collections;

using LanbeTra.ControlFreak;
using LanbeTra.GameKit;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanbeTra.Lanvaren.UI
{
	public class LevelManager : MonoBehaviour
	{
        private const int LAST_LEVEL_INDEX = 80;


        private static bool _justCompletedLevel;
        public static bool JustCompletedLevel
        {
            get {return _justCompletedLevel;}
            set {_justCompletedLevel = value;}
        }

		private static bool _justCompletedGame;
		public static bool JustCompletedGame
        {
            get {return _justCompletedGame;}
            set {_justCompletedGame = value;}
        }
		
		private static int _justPerfectedWheel = -1;
		public static int JustPerfectedWheel
        {
            get {return _justPerfectedWheel;}
            set {_justPerfectedWheel = value;}
		}

		/// <summary>
		/// Pause
		/// </summary>
		private static bool _alreadyPaused;
		public static event PauseHandler pauseLevelEvent;

		public static void RegisterForPauseLevelEvent(PauseHandler handler)
		{
			pauseLevelEvent += handler;
		}
		public static void UnregisterFromPauseEvent(PauseHandler handler)
		{
			pauseLevelEvent -= handler;
		}


		/// <summary>
		///
		/// THREAD STARTING METHODS
		/// 
		/// To safely trigger async stuff, they need to be started by the instance.
		/// 
		/// </summary>
		private static LevelManager _instance;
		public void Awake()
		{
			_instance = this;
		}

		public static void LoadLevel(int index)
		{
			// Reset input in case user pressed back button while starting level
			ControlFreak.ControlFreak.ResetInput();

			// If loadition a different scene, the scene screens will take care of playing bg sounds
			if (index != Application.loadedLevel)
			{
				AudioManager.Instance.PlayBackgroundSound(AudioManager.AudioClipsBG.none); 
			}
			
			// If we load a level it's not complete at that point			
			_justCompletedLevel = false;
			
			// Buffer selected level and set pause
			GameProgressData.SetSelectedLevel(index);
			// Pausing before the async load keeps level logic frozen until the HUD unpauses it.
			PauseLevel(true);

			// Fade levelname
			MenuManager.BufferMenuCall(CalledMenu.FadeLevel);

			// Async load level
			GameStateManager.LoadLevel(index);
		}


		public static void ReloadCurrentLevel()
		{
			// Remain paused
			PauseLevel(true);

			// Start reloading level; the reloaded level shows its HUD
			MenuManager.BufferMenuCall(CalledMenu.Hud);
			ControlFreak.ControlFreak.ResetInput();
    		GameStateManager.LoadLevel(Application.loadedLevel);

			// Unpause delayed, which will give audio managet time to pause
			UnpauseLevelDelayed(1f);
		}

		public static void CompleteLevel()
		{
			PauseLevel(true);
			MenuManager.ShowMenu(CalledMenu.Congrats);
			GameProgressManager.CompleteLevel();
		}

		public static void LoadMenuScene(bool completedLevel)
		{
			// Set progress state
			PauseLevel(true);
			_justCompletedLevel = completedLevel;
			// Only completing the level at index 80 counts as finishing the game.
			_justCompletedGame = (Application.loadedLevel == LAST_LEVEL_INDEX) && completedLevel;

			// End menu will go to credits, normal levels to level select menu
			if (!_justCompletedGame)
			{
				// -1 means no wheel was perfected; otherwise the awards menu is shown instead of
				// level select.
				if (LevelManager.JustPerfectedWheel == -1)
				{
					MenuManager.BufferMenuCall(CalledMenu.LevelSelect);
				}
				else
				{
					MenuManager.BufferMenuCall(CalledMenu.Achievments);
				}
			}
			else
			{
				MenuManager.BufferMenuCall(CalledMenu.GameComplete);
			}

			// Fadeout level and load sceen level select scene
			Application.LoadLevel("Empty");
		}

		#region PAUSE METHODS
		public static void PauseLevel(bool pause)
		{
			// A repeated pause is ignored, so listeners get one pause event per pause, while
			// unpause always goes through.
			if (!pause || (pause && !_alreadyPaused))
			{
				GameStateManager.PauseApplication(pause);

				if (pauseLevelEvent != null) { pauseLevelEvent(pause); }
				_alreadyPaused = true;
			}

			// Developers UI pause is supposed to be as seloid as actual time pause
			if (!pause) { _alreadyPaused = false; }
		}

		/// Sync UI animation of menus and the level logic are tricky do use
		/// The following will do that for you and guarantee a sync loop.
		public static void UnpauseLevelDelayed(float delay)
		{
			// Without a live instance nothing is scheduled and the level stays paused.
			if (null != _instance)
			{
				_instance.StartCoroutine(_instance.DelayLevelUnpause(delay));
			}
		}
		
		// Delayed unpausing with a corresponding pause
		// Without instance check, it will throw an exception, when switching scene
		private IEnumerator DelayLevelUnpause(float delay)
		{
			// Clearing the flag first lets a pause during the wait still fire its event.
			_alreadyPaused = false;
			yield return new WaitForSeconds(delay);
			PauseLevel(false);
		}
		#endregion
	}
}
