/*
 * Keeps one persistent manager across scene loads, runs platform setup once, and wraps scene
 * loading so it remembers which level to reload. The first instance to wake survives loads and is
 * the one GetAudioListener reads, while duplicates destroy themselves. Level state lives in static
 * fields, so LoadLevel, ReloadCurrentLevel and LoadEmptyLevel work without an instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LanbeTra.GameKit;

namespace LanbeTra.GameKit {
	public class GameStateManager: MonoBehaviour {
        public AudioListener audioListener;
        // Set the test language
        public Language testLanguage;
        // Debug flag
        public bool debug;
        public static bool menuHover;
	
        // Current and Loaded Level
	    protected static int _currentLevel;
	    protected static int _loadedLevel;

        public static int CurrentLevel{
            get {
                return _currentLevel;
            }
        }

        public static int LoadedLevel {
            get {
                return _loadedLevel;
            }
        }

        /// <summary>
        /// Starts true. PauseApplication only sets this flag.
        /// </summary>
        public static bool pauseGame = true;
        protected static GameStateManager _instance;

        public virtual void Awake() {
            DontDestroyOnLoad(gameObject);

            // The first instance wins; a later copy, from its scene loaded again, removes itself.
            if(null == _instance) {
                _instance = this;
            }
            else {
                Destroy(gameObject);
                return;
            }

            // Keeps the screen from dimming or sleeping while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            var buildPortManager = GetComponent<BuildPortManager>();
            if (null == buildPortManager) {
                Debug.Log("Please add BuildPortManager component to: " + gameObject);
            }
            else {
                buildPortManager.InitialSetup(); 
            }
        }
        // Get AudioListener from Main Unity Camera
        public static AudioListener GetAudioListener(){ 
            // Returns null until an instance has woken. Otherwise it returns the inspector field,
            // which may itself be unset.
            if(null != _instance) {
                return _instance.audioListener; 
            }

            return null;
        }

        // Pause the Game
        public static void PauseApplication(bool pause) {
            pauseGame = pause;
        }
        
		public static void ResetApplication(){ 
			Debug.Log("Reset Game");
		}
		
        public static void LoadLevel(int level) { 
            _loadedLevel = level;

            // _currentLevel changes only for levels other than 0 and the last build index. With 5
            // scenes, LoadLevel(3) sets it to 3, but LoadLevel(4) or LoadLevel(0) leaves it alone,
            // so ReloadCurrentLevel returns to the last other level loaded.
            if (level != 0 && Application.levelCount != (level + 1)) {
                _currentLevel = level;
            }

            Application.LoadLevel(level);
        }

        public static void ReloadCurrentLevel() {
            _loadedLevel = _currentLevel;
            Application.LoadLevel(_currentLevel);
        }

        public static void LoadEmptyLevel() { 
            // The empty level is the last scene in the build, index levelCount - 1, which
            // LoadLevel never records as current.
            LoadLevel(Application.levelCount - 1);
        }

		public static void QuitApplication() {
            Application.Quit();
         }
	}
}
