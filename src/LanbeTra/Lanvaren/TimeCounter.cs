using System.Collections;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren.UI;
using UnityEngine;

namespace LanbeTra.Lanvaren {
	/// <summary>
	/// The level's countdown. The HUD keeps and shows the seconds left; they fall while the level
	/// is unpaused and clocks (TimeAddition) add to them. At zero the time-up HUD animation and
	/// the TimeOut feedback play, and the level reloads as after a death.
	/// </summary>
	public class TimeCounter : MonoBehaviour {
		private const float RESTART_DELAY = 2f;

		public float levelTime = 60f;

		private static TimeCounter _instance;
		public static TimeCounter Instance {
			get { return _instance; }
		}

		void Awake() {
			_instance = this;
		}

		void Start() {
			MenuSlideHud.SetTime(levelTime);
		}

		public void SetTimeCounter(float additionalTime) {
			MenuSlideHud.SetTime(MenuSlideHud.GetTime() + additionalTime);
		}

		void Update() {
			if(GameStateManager.pauseGame) {
				return;
			}
			float time = MenuSlideHud.GetTime() - Time.deltaTime;
			if(time > 0f) {
				MenuSlideHud.SetTime(time);
			}
			else {
				MenuSlideHud.SetTime(0f);
				// Disabled so the time runs out once; the restart coroutine still runs.
				this.enabled = false;
				StartCoroutine(TimeUp());
			}
		}

		private IEnumerator TimeUp() {
			LevelManager.PauseLevel(true);
			if(FeedbackManager.Instance != null) {
				FeedbackManager.Instance.MakeFeedBack(CharacterControlPattern.Instance.transform.position, Quaternion.identity, FeedBackType.TimeOut);
			}
			MenuSlideHud.StartTimeUpHudAnim();
			yield return new WaitForSeconds(RESTART_DELAY);
			LevelManager.ReloadCurrentLevel();
		}
	}
}
