/*
 * Averages the frame rate over short windows, keeps the lowest average seen and draws the latest
 * average as on-screen text. Update adds up per-frame rates until the window runs out, then stores
 * the average in fps, which OnGUI reads.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren
{
    public class DebugFPSCounter : MonoBehaviour{
        public Vector2 counterPos;
        public int counterSize;
        
        public Color fontColor = Color.black;
        public int debugNumberSize = 20;
            
        //Used for FPS min-max determination.
        public float updateInterval = 0.1F;
        /// <summary>
        /// Starts at 60, so only windows averaging below 60 are logged; holding space puts it back
        /// to 60.
        /// </summary>
        private int _lowestFPS = 60;
        private float accum = 0;
        private float frames = 0;
        private float timeleft = 0;
        private int fps = 0;
        private GUIStyle _guiStyleCounter;
        
        
        void Awake(){
            _guiStyleCounter = new GUIStyle();
        }

        void Update (){
            timeleft -= Time.deltaTime;
            // Each frame adds timeScale divided by deltaTime; at deltaTime 0.02 and timeScale 1
            // that is 50, and at timeScale 0 it adds nothing.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
            if (timeleft <= 0){
                // Mean of the window's frames, truncated: frames adding 50, 60 and 40 give accum
                // 150 and fps 50.
                fps = (int)(accum / frames);
                
                if(fps < 0){
                    fps = 0;
                }
                
                if(fps < _lowestFPS){
                    _lowestFPS = fps;
                    Debug.Log(_lowestFPS); //shows the new lowest FPS value
                }
                
                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }
            if(Input.GetKey(KeyCode.Space)){ //reset FPS lowest value when pressing space.
                _lowestFPS = 60;
            }

        }

        void OnGUI(){
            _guiStyleCounter.fontSize = counterSize;
            _guiStyleCounter.normal.textColor = fontColor;
            // counterPos is a fraction of the screen: (0.5, 0.1) on 1920x1080 puts the text at
            // 960, 108.
            GUI.Box(new Rect(Screen.width * counterPos.x, Screen.height * counterPos.y, Screen.width, Screen.height), ( fps+ "\n" ), _guiStyleCounter);
        }
    }
}
