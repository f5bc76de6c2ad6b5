/*
 * Each space press flips the level between paused and running through the level manager.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren
{
    public class DebugInputManager : MonoBehaviour{
        void Update(){
            if(Input.GetKeyDown(KeyCode.Space)) {
                UI.LevelManager.PauseLevel(!GameKit.GameStateManager.pauseGame);
            }
        }
    }
}
