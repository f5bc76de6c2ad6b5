/*
 * Holds runner tuning values set in the Inspector, such as speeds, gravity, camera and respawn
 * settings, reached through PropertyCenterPattern.Instance.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Runner{
	public class PropertyCenter : PropertyCenterPattern{
		
		public float avatarRunSpeed = 14f;
		public float avatarJumpFarSpeed = 12f;
		public float avatarJumpOffSpeed = 25f;
		public float avatarAirRotationSpeed = 30f;
		public float avatarLandRotationSpeed = 12f;
		public bool gravityIsFlippable = false;
		/// <summary>
		/// WorldPhysics copies this into its gravity acceleration in Start.
		/// </summary>
		public float gravityAcceleration = 40f;
		public bool camaraIsRotating = true;
		public float cameraRotationSpeed = 1.4f;
		public float cameraChaseSpeed = 0.2f;
		public float swipeInputThreshold = 45.0f;
		public bool useSavedAngle = true;
		public float timeBeforeRespawn = 1.5f;
		
		public override void Awake(){
			base.Awake();
		}
	}
}
