/*
 * Holds a left and a right speed multiplier, defaulting to 0.5 and 2.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Runner{
    //class concept, not active
	
	public class SpeedZoneControl : MonoBehaviour {
		public float speedMultiplierLeft = 0.5f;
		public float speedMultiplierRight = 2.0f;
	}

}
