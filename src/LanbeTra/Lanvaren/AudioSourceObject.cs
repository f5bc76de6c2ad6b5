/*
 * Plays the attached AudioSource at start when sound is on, mutes it while the level is paused,
 * and each frame pins its local position to x and y zero with z following the game camera.
 */
using UnityEngine;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren
{
	[RequireComponent(typeof(AudioSource))]
	public class AudioSourceObject:MonoBehaviour
	{
		void Awake()
		{
			LevelManager.RegisterForPauseLevelEvent(OnPauseLevel);
		}

		// Use this for initialization
		void Start () 
		{
			if(AudioManager.SoundOn)
			{
				gameObject.audio.Play();
			}
		}

		public void OnPauseLevel(bool pause)
		{
			if(gameObject!=null)
				gameObject.audio.mute=pause;
		}

		public void OnDestroy()
		{
			LevelManager.UnregisterFromPauseEvent(OnPauseLevel);
		}

		void Update()
		{
			transform.localPosition=new Vector3(0.0f,0.0f,CameraGameControlPattern.Instance.transform.position.z);
	  	}
	}
}
