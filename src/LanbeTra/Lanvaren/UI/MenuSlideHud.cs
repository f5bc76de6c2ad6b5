/*
 * In-level HUD, reached through static wrappers that forward to the single instance set in Awake.
 * It shows the collectable count and draws the time as two digit sprites. It also briefly raises
 * the animator's IsDead or IsTimeUp flag, clearing both 0.2 s later so the animation can fire
 * again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
    public class MenuSlideHud : MenuSlide
    {
		public bool IsDead
		{
			get { return _menuAnimator.GetBool("IsDead"); }
			set { _menuAnimator.SetBool("IsDead", value); }
		}
		
		public bool IsTimeUp
		{
			get { return _menuAnimator.GetBool("IsTimeUp"); }
			set { _menuAnimator.SetBool("IsTimeUp", value); }
		}


		public UtilitySpriteCounter collectableCounter;
		
		public Image timeDigitFirst;
		public Image timeDigitSecond;
		public Sprite[] digits;

		private float _time;
		private int _collectableCount;

		private static MenuSlideHud _instance;

		/// ================================================================================
		///
		/// STATIC INTERFACE METHODS
		/// 
		/// ================================================================================

		public static void SetCollectableCounter(int count)
		{	
			_instance.SetInstanceCollectableCounter(count);
		}

        public static void SetTime(float time)
        {	
			_instance.SetInstanceTime(time);
        }

		public static float GetTime()
		{
			return _instance.GetInstanceTime();
		}

		public static void StartDeadHudAnim()
		{
			_instance.StartInstanceDeadHudAnim();
		}

		public static void StartTimeUpHudAnim()
		{
			_instance.StartInstanceTimeUpAnim();
		}

		/// ================================================================================
		///
		/// ACTUAL INTERFACE METHODS
		/// 
		/// ================================================================================
		private void StartInstanceDeadHudAnim()
		{
			IsDead = true;
			StartCoroutine(ResetAnimFlags());
		}
		private void StartInstanceTimeUpAnim()
		{
			IsTimeUp = true;
			StartCoroutine(ResetAnimFlags());
		}
		private void SetInstanceCollectableCounter(int count)
		{
			collectableCounter.SetCounter(count);
		}
        private void SetInstanceTime(float time)
        {
			_time = time;

			// The time is rounded, then split into tens and units, and digit d maps to sprite
			// index 10 + d. For example, 37.6 rounds to 38, giving digits[13] and digits[18].
			int intTime = Mathf.RoundToInt(time);
			int firstDigit = intTime / 10;
			int secondDigit = intTime % 10;

			// A first digit outside 0 to 9, from a rounded time of 100 or more, matches no case
			// and keeps the sprite already shown.
			switch (firstDigit)
			{
				case 0:
					timeDigitFirst.sprite = digits[10];
					break;

				case 1:
					timeDigitFirst.sprite = digits[11];
					break;

				case 2:
					timeDigitFirst.sprite = digits[12];
					break;

				case 3:
					timeDigitFirst.sprite = digits[13];
					break;

				case 4:
					timeDigitFirst.sprite = digits[14];
					break;

				case 5:
					timeDigitFirst.sprite = digits[15];
					break;

				case 6:
					timeDigitFirst.sprite = digits[16];
					break;

				case 7:
					timeDigitFirst.sprite = digits[17];
					break;

				case 8:
					timeDigitFirst.sprite = digits[18];
					break;

				case 9:
					timeDigitFirst.sprite = digits[19];
					break;
			}

			// A negative rounded time gives a negative remainder, which also matches no case here.
			switch (secondDigit)
			{
				case 0:
					timeDigitSecond.sprite = digits[10];
					break;

				case 1:
					timeDigitSecond.sprite = digits[11];
					break;

				case 2:
					timeDigitSecond.sprite = digits[12];
					break;

				case 3:
					timeDigitSecond.sprite = digits[13];
					break;

				case 4:
					timeDigitSecond.sprite = digits[14];
					break;

				case 5:
					timeDigitSecond.sprite = digits[15];
					break;

				case 6:
					timeDigitSecond.sprite = digits[16];
					break;

				case 7:
					timeDigitSecond.sprite = digits[17];
					break;

				case 8:
					timeDigitSecond.sprite = digits[18];
					break;

				case 9:
					timeDigitSecond.sprite = digits[19];
					break;
			}
        }
        private float GetInstanceTime()
        {
            return _time;
        }
		
        /// <summary>
        /// Both flags are cleared together, so a death and a time-up raised within 0.2 s are reset
        /// by whichever coroutine finishes first.
        /// </summary>
        private IEnumerator ResetAnimFlags()
        {
			yield return new WaitForSeconds(0.2f);
			IsDead = false;
			IsTimeUp = false;
        }

        public override void Awake()
        {
			_instance = this;
			
			// Forced to Hud before base.Awake, which then registers this window as
			// MenuManager.hudMenu.
			menuType = CalledMenu.Hud;

			collectableCounter.SetCounter(0);

			// Until the first SetTime, both digits show digits[20] and the counter shows zero.
			timeDigitFirst.sprite = digits[20];
			timeDigitSecond.sprite = digits[20];
			
			base.Awake();
        }
    }
}
