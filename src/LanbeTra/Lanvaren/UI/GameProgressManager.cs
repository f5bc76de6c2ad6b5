/*
 * Keeps the current level's collected points and end bonus and passes both to GameProgressData on
 * completion. A scene singleton set in Awake exposes the cheat switch and wheel cost queries.
 * Scenes 0 and 81 initialise the progress visuals, passing false only on the session's first such
 * load; any other scene resets the counters and level data.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
	public class GameProgressManager : MonoBehaviour
	{
		private static int _points = 0, _endBonus = 0;
		
		public bool allowCheat = true;
		
		protected bool debug = false;
		
		private static GameProgressManager _instance;
		public static GameProgressManager Instance {
			get {
				return _instance;
			}
		}
		
		// Use this for initialization
		public void Awake() {
			_instance = this;
		}
		
		private static bool _gameStart = true;
		
		// Use this for initialization
		public void Start() {
			if(Application.loadedLevel == 0){
				GameProgressData.Initialize_Visuals(!_gameStart);
				_gameStart = false;
			}
		}
		
		public void OnLevelWasLoaded(int level) {
			if(level == 0 || level == 81) {
				GameProgressData.Initialize_Visuals(!_gameStart);
				_gameStart = false;
			}
			else {
				_points = 0;
				_endBonus = 0;
				
				GameProgressData.AdjustDataOnLevelStart();
				
				MenuSlideHud.SetCollectableCounter(0);
			}
		}
		
		public static int Points {
			get {
				return _points;
			}
			set {
				_points = value;
			}
		}
		
		public static int EndBonus {
			get {
				return _endBonus;
			}
			set {
				_endBonus = value;
			}
		}
		
		/// <summary>
		/// Regular collectables add to the running total and update the HUD. An end collectable
		/// replaces the bonus instead, so collecting 5 then 3 gives 8 points, while end bonuses of
		/// 5 then 3 leave 3.
		/// </summary>
		public static void Collect(int points, bool isEndCollectable) {
			if(!isEndCollectable) {
				_points += points;
				MenuSlideHud.SetCollectableCounter(_points);
			}
			else {
				_endBonus = points;
			}
		}
		
		public static void CompleteLevel() {
			GameProgressData.AdjustDataOnLevelCompletion(_points, _endBonus);
		}
		
		public static bool UnlockWheel(int wheel) {
			return GameProgressData.TryToUnlockWheel(wheel);
		}
		
		public int GetWheelCost(int wheelIndex) {
			// Wheel 0 is free; every other index costs the same flat amount.
			if(wheelIndex == 0) return 0;
			
			return GameProgressData.WHEEL_UNLOCK_COSTS;
		}
		
		public int GetTotalAvailablePointsForLevel(int levelIndex) {
			return GameProgressData.TOTAL_POINTS_PER_LEVEL;
		}
	}
}
