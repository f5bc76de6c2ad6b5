using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Base of each mode's game camera, on the object of the level's Camera.
	/// </summary>
	public class CameraGameControlPattern : MonoBehaviour
	{
		private static CameraGameControlPattern _instance;
		public static CameraGameControlPattern Instance
		{
			get { return _instance; }
		}

		private static Camera _gameCam;
		public static Camera GameCam
		{
			get { return _gameCam; }
		}

		public virtual void Awake()
		{
			_instance = this;
			_gameCam = camera;
		}

		public virtual void Start()
		{
		}

		protected virtual void Init()
		{
		}

		public virtual void UpdateCamera(InputContainer input_data)
		{
		}
	}
}
