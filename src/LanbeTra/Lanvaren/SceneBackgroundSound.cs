using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Placed in each scene: when the scene starts it asks the AudioManager for its music, the
	/// menu scene for gui and a level for its mode's track.
	/// </summary>
	public class SceneBackgroundSound : MonoBehaviour
	{
		public AudioManager.AudioClipsBG backgroundSound = AudioManager.AudioClipsBG.gui;

		void Start()
		{
			AudioManager.Instance.PlayBackgroundSound(backgroundSound);
		}
	}
}
