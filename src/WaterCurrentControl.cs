using UnityEngine;

/// <summary>
/// This class is attached to the water current trigger-GameObject; it provides a save storage for a command to 
/// accelerate the player while it's inside the waterCurrent-triggered area
/// </summary>
public class WaterCurrentControl : MonoBehaviour {

	public float accelerationWaterCurrent = 1f;
	private float _accel_water;
	private float _accel_x;
	private float _accel_y;
    
    /// <summary>
    /// Gets the acceleration of the x-axis
    /// </summary>
    /// <value>The x-acceleration</value>
    public float AccelX
    {
        get { return _accel_x; }
    }

    /// <summary>
    /// returns _accel on the y-axis
    /// </summary>
    /// <value>The _accel on the y-axis</value>
    public float AccelY
    {
        get { return _accel_y; }
    }
    
    /// <summary>
    /// Start this instance.
    /// </summary>
	public void Start()
    {
		// Computed once in Start, so rotating the object or changing the field later does not
		// change the pushed direction.
		_accel_water = accelerationWaterCurrent;

		//calc mark acceleration
		float angle = transform.localRotation.eulerAngles.z;
		float radAngle = angle * Mathf.Deg2Rad;

		// The push points along the object's local x axis at z rotation. Example: 90° with
		// strength 1 gives (0, 1); 0° gives (1, 0).
		_accel_y = _accel_water * Mathf.Sin(radAngle);
		_accel_x = _accel_water * Mathf.Cos(radAngle);
		

	}
}
