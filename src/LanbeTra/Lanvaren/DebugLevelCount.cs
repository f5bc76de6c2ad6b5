/*
 * Draws a level number on screen, read once from the loaded scene index in Awake.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren
{
    public class DebugLevelCount : MonoBehaviour{
        public bool introSceneAvailable = true;
        private int _level;
        public Vector2 counterPos;
        public int counterSize;
        
        public Color fontColor = Color.black;
        public GUIStyle guiStyleCounter;

        void Awake(){
            if (introSceneAvailable){
                _level = Application.loadedLevel;
            }
            else{
                // Without an intro scene the index is shifted up, so scene 0 shows as 1; with one,
                // scene 1 shows as 1.
                _level = Application.loadedLevel + 1;
            }
        }
        
        void OnGUI(){
            // guiStyleCounter comes from the inspector; its size and colour are overwritten on
            // every GUI pass.
            guiStyleCounter.fontSize = counterSize;
            guiStyleCounter.normal.textColor = fontColor;
            GUI.Box(new Rect(Screen.width * counterPos.x, Screen.height * counterPos.y, Screen.width, Screen.height), ( _level+ "\n" ), guiStyleCounter);
        }
    }
}
