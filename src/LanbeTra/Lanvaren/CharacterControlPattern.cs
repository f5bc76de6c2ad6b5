using System.Collections;
using LanbeTra.GameKit;
using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Base of each mode's character. It drives a level's play: every physics step in which the
	/// game is not paused and the character is enabled, a fresh InputContainer is filled by the
	/// input reader, then moves the character, then the camera.
	/// </summary>
	public class CharacterControlPattern : MonoBehaviour
	{
		private static CharacterControlPattern _instance;
		public static CharacterControlPattern Instance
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

		public virtual void UpdateCharacter(InputContainer input_data)
		{
		}

		public virtual IEnumerator Die()
		{
			yield break;
		}

		public virtual void PrepareSceneRestart()
		{
		}

		private void FixedUpdate()
		{
			if (GameStateManager.pauseGame) { return; }
			InputContainer input_data = new InputContainer();
			InputReaderPattern.Instance.UpdateInput(input_data);
			UpdateCharacter(input_data);
			CameraGameControlPattern.Instance.UpdateCamera(input_data);
		}
	}
}
