using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Base of each mode's world physics, and the motion maths the characters share. The
	/// "Framewise" helpers advance a velocity by one frame's time, capped at MAX_FRAME_TIME.
	/// </summary>
	public class WorldPhysicsPattern : MonoBehaviour
	{
		public const bool CAP_FRAME = true;
		public const float MAX_FRAME_TIME = 0.04f;

		/// <summary>
		/// The gravity a mode's WorldPhysics sets from its PropertyCenter (Runner: positive
		/// downward; Hopter: negative, as an upward lift); Unity's strength until then.
		/// </summary>
		public static float acceleration_gravity = 9.81f;

		private static WorldPhysicsPattern _instance;
		public static WorldPhysicsPattern Instance
		{
			get { return _instance; }
		}

		public bool debug;

		public virtual void Awake()
		{
			_instance = this;
		}

		public virtual void Start()
		{
		}

		protected virtual void Init()
		{
		}

		private static float FrameTime()
		{
			float frame_deltaTime = Time.deltaTime;
			if (CAP_FRAME && frame_deltaTime > MAX_FRAME_TIME) frame_deltaTime = MAX_FRAME_TIME;
			return frame_deltaTime;
		}

		public static float CalcGravityVelocityFramewise(float velocity)
		{
			return velocity + acceleration_gravity * FrameTime();
		}

		/// <summary>A lift's acceleration together with gravity.</summary>
		public static float CalcLiftVelocityFramewise(float velocity, float acceleration)
		{
			return velocity + (acceleration + acceleration_gravity) * FrameTime();
		}

		public static float CalcAccleratedVelocityFramewise(float velocity, float acceleration)
		{
			return velocity + acceleration * FrameTime();
		}

		public static Vector2 Calc2DAcceleratedVelocityFramewise(Vector2 velocity, Vector2 acceleration)
		{
			return velocity + acceleration * FrameTime();
		}

		/// <summary>The direction mirrored at the surface of that normal, at the given speed.</summary>
		public static Vector2 Calc2DReflectionVector(Vector2 direction, Vector2 normal, float speed)
		{
			return (direction - 2f * Vector2.Dot(direction, normal) * normal) * speed;
		}

		/// <summary>
		/// The part of gravity that drives along a slope of the angle (degrees from level ground,
		/// positive where the surface falls to the right, as a positive drift).
		/// </summary>
		public static float SplitDriftAccelerationFromGravityOnInclination(float angle)
		{
			return Mathf.Abs(acceleration_gravity) * Mathf.Sin(angle * Mathf.Deg2Rad);
		}

		/// <summary>The height change of a move of dx along a slope of that angle.</summary>
		public static float CalcVerticalToHorizontalDisplacementOnInclination(float angle, float dx)
		{
			float rad = angle * Mathf.Deg2Rad;
			return -dx * Mathf.Sin(rad) / Mathf.Cos(rad);
		}
	}
}
