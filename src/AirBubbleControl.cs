using UnityEngine;

/// <summary>
/// Empty behaviour; the character reacts to this object's layer instead.
/// </summary>
public class AirBubbleControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
