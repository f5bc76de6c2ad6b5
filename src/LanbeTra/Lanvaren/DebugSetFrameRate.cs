/*
 * Asks for a 60 frames-per-second target when the object wakes.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren
{
    public class DebugSetFrameRate : MonoBehaviour {
        
        void Awake () {
            Application.targetFrameRate = 60;
        }
    }
}
