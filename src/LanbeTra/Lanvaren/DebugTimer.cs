/*
 * Shows elapsed game time, or a value pushed in through UpdateInput, and records marker positions
 * in a list shared by all instances. Awake registers OnPauseLevel with the level manager and
 * OnDestroy removes it, so the pause event alone switches Update and OnGUI on and off.
 * GetDebugPositions hands out the recorded positions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanbeTra.Lanvaren
{
    /// <summary>
    /// Time readout that is enabled only while the level runs, with an optional cycling colour
    /// and a P key that logs time and drops a marker cube.
    /// </summary>
    public class DebugTimer : MonoBehaviour{
        public Vector3 timerPos;
        public int timerSize;
        public bool showDebugNumber = true;
        public int debugNumberSize = 20;
        public Color fontColor = Color.black;
        /// <summary>
        /// When set, P logs the time since the previous P press; the first one counts from 0
        /// because _lastPrintTime starts there.
        /// </summary>
        public bool printTimeSinceLastPrint;
        private float _lastPrintTime;
        public bool showDebugLogs = true;
        
        /// <summary>
        /// Static, so shared by every instance; each Awake replaces it with a new empty list,
        /// dropping earlier markers.
        /// </summary>
        private static List<Vector3> _debugPositions;
        
        /// <summary>
        /// -1 means no value was pushed in; OnGUI shows Time.time until UpdateInput stores another
        /// number, and pushing -1 switches back.
        /// </summary>
        private float _timerInput = -1;
        
        public bool rainbow;
        
        private GUIStyle _guiStyleTimer;
        private Vector3 _rainbowVector3;
        /// <summary>
        /// Index of the colour being approached, 0 to 2 for _color0 to _color2; starting at 1 makes
        /// the first move from _color0 toward _color1.
        /// </summary>
        private int _nextColor = 1;
        private Vector3 _color0;
        private Vector3 _color1;
        private Vector3 _color2;
        
        void Awake(){
            _guiStyleTimer = new GUIStyle();
            
            _color0 = new Vector3(1,1,0);
            _color1 = new Vector3(0,1,1);
            _color2 = new Vector3(1,0,1);

            _rainbowVector3 = _color0;
            
            _debugPositions = new List<Vector3>();

            LanbeTra.Lanvaren.UI.LevelManager.RegisterForPauseLevelEvent(this.OnPauseLevel);
            
            // Stays off until the unpause event enables it, so Update and OnGUI run only while the
            // level runs.
            this.enabled = false; // start disabled
        }

        public void OnPauseLevel(bool pause) {
            this.enabled = !pause;
        }
        
        public void OnDestroy(){
            LanbeTra.Lanvaren.UI.LevelManager.UnregisterFromPauseEvent(this.OnPauseLevel);
        }
        
        public void Update (){
            if(rainbow){
                if(_nextColor == 0){
                    // Vector3.Lerp clamps t at 1, so at deltaTime 0.02 or more the colour jumps
                    // straight to its target; shorter frames approach it gradually.
                    _rainbowVector3 = Vector3.Lerp(_rainbowVector3, _color0, Time.deltaTime * 50);
                }
                else if(_nextColor == 1){
                    _rainbowVector3 = Vector3.Lerp(_rainbowVector3, _color1, Time.deltaTime * 50);
                }
                else if(_nextColor == 2){
                    _rainbowVector3 = Vector3.Lerp(_rainbowVector3, _color2, Time.deltaTime * 50);
                }
            
                fontColor = new Color(_rainbowVector3.x, _rainbowVector3.y, _rainbowVector3.z);
                
                // Unity's Vector3 equality allows a tiny error, so a target counts as reached when
                // very close; the targets then run _color1, _color0, _color2 and back to _color1.
                if(_rainbowVector3 == _color0){
                    _nextColor = 2;
                }
                if (_rainbowVector3 == _color1){
                    _nextColor = 0;
                }
                if (_rainbowVector3 == _color2){
                    _nextColor = 1;
                }
            }
            // GetKeyUp fires once per release, so one log and one cube per press.
            if (Input.GetKeyUp(KeyCode.P) && showDebugLogs){
                if (printTimeSinceLastPrint){
                    Debug.Log((Time.time - _lastPrintTime).ToString("F2"));
                    _lastPrintTime = Time.time;    
                }else{
                    Debug.Log(Time.time.ToString("F2"));
                }
                // The cube is a child of this object, placed at the character's position, and that
                // position is kept in the shared list.
                GameObject debugPositionObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		        debugPositionObject.transform.parent = gameObject.transform;
                debugPositionObject.transform.position = CharacterControlPattern.Instance.gameObject.transform.position;
                _debugPositions.Add(debugPositionObject.transform.position);
            }
        }

        void OnGUI(){
            _guiStyleTimer.fontSize = timerSize;
            _guiStyleTimer.normal.textColor = fontColor;
            
            // An exact float comparison against the -1 marker set at declaration.
            if(_timerInput != -1){
                GUI.Box(new Rect(Screen.width * timerPos.x, Screen.height * timerPos.y, Screen.width, Screen.height), (_timerInput.ToString("F2") + "\n"), _guiStyleTimer);
            }
            else{
                GUI.Box(new Rect(Screen.width * timerPos.x, Screen.height * timerPos.y, Screen.width, Screen.height), (Time.time.ToString("F2") + "\n"), _guiStyleTimer);    
            }
        }

        public void UpdateInput(float _input){
            _timerInput = _input;
        }
        
        public void ToggleDebugLogs(){
            showDebugLogs = !showDebugLogs;
        }

        public List<Vector3> GetDebugPositions(){
            // The list itself is returned, so callers see markers added later.
            return _debugPositions;
        }
    }
}
