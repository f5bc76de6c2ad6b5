using UnityEngine;
using LanbeTra.ControlFreak;

// Simple Wind Trigger Behaviour.
namespace LanbeTra.Lanvaren.Hopter
{
	public class WindCurrentControl : MonoBehaviour
	{
		public float accelerationWind = 1;

		private float _accel_wind = 0.0f;
		
		private float _accel_x = 0.0f;
		private float _accel_y = 0.0f;

		public float AccelX{
			get{
				return _accel_x;
			}
		}
		
		public float AccelY{
			get{
				return _accel_y;
			}
		}

		/// <summary>
		/// Splits the wind strength into X and Y parts from the zone's Z rotation; if no
		/// PropertyCenter exists, both parts stay zero.
		/// </summary>
		public void Start()
		{
			//Hole Skalierungsfaktoren
			PropertyCenter _propC = PropertyCenterPattern.Instance as PropertyCenter;
			if (null != _propC)
			{
				this._accel_wind = this.accelerationWind * _propC.globalForceScale;
			}
			
			//Rotationen in Umdrehungen
			float _radian = this.transform.localRotation.eulerAngles.z * Mathf.Deg2Rad;
			
			//Neue Beschleunigungswerte X und Y anhand Eulerwinkel, Längenfaktor und Trigonometrischem Verhältnis (Sinus, Kosinus) errechnen.
			this._accel_y = this._accel_wind * Mathf.Sin(_radian);
			// Example: strength 1 with globalForceScale 6 at 90 degrees gives X about 0 and Y 6;
			// at 0 degrees it gives X 6 and Y 0.
			this._accel_x = this._accel_wind * Mathf.Cos(_radian);
		}
	} //class
} //namespace
