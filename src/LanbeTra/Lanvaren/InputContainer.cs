using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// One physics step's input, as the mode's InputReader reads it; new every step.
	/// </summary>
	public class InputContainer
	{
		public bool left, right, jump, slide;
		public bool hasTouchDown, swiping, hasTouch;
		public bool doPropulsion, analogInput;
		public Vector2 swipeInput;
		public Vector3 firstPos, lastPos;
		public float rotationInput, anlogInputAcceleration;
	}
}
