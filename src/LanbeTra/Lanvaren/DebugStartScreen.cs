/*
 * Draws a grid of buttons, one for each scene after scene 0, and loads the scene whose button is
 * clicked.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren
{
    public class DebugStartScreen : MonoBehaviour{
        public bool showLevelNumber = true;
        public int levelPerLine = 8;
        public string label = "Level";
        public Vector2 buttonSize;
        public float spaceBetweenButtons;
        private string _label;
        private int j;
        public GUIStyle guiStyleTimer;

        void OnGUI(){
            // Keeps the modulo and division by levelPerLine below from dividing by zero.
            if (levelPerLine < 1){
                levelPerLine = 1;
            }
            for(int i = 1; i < Application.levelCount; i++){
                // j is the zero-based grid slot: column j % levelPerLine, row j / levelPerLine;
                // with 8 per line, scene 10 has j 9, so column 1, row 1.
                j = i-1;
                if (showLevelNumber){
                    _label = label + " " + i;
                }
                else{
                    _label = label;
                }

                // Each cell is offset by its fractional size times its column or row, plus one gap
                // per column or row, counting a gap before the first.
                if(GUI.Button(new Rect(Screen.width * buttonSize.x * (j % levelPerLine) + spaceBetweenButtons * ((j % levelPerLine) + 1), Screen.height * buttonSize.y * (j /levelPerLine) + spaceBetweenButtons * ((j / levelPerLine) + 1), Screen.width * buttonSize.x, Screen.height * buttonSize.y), _label)){
                    Application.LoadLevel(i);
                }
            }
        }
    }
}
