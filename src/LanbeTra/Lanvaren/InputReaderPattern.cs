using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Base of each mode's input reader: UpdateInput sets the flags of the step's InputContainer.
	/// </summary>
	public class InputReaderPattern : MonoBehaviour
	{
		private static InputReaderPattern _instance;
		public static InputReaderPattern Instance
		{
			get { return _instance; }
		}

		public bool debug;
		public bool prototype;

		public virtual void Awake()
		{
			_instance = this;
		}

		public virtual void Start()
		{
		}

		public virtual void UpdateInput(InputContainer inputContainer)
		{
		}
	}
}
