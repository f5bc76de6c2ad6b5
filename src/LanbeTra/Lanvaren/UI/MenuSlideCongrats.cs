/*
 * Turns level-complete scores into a timed sequence. The point-gain event calls GainPoints, which
 * fills the counters and stars and starts a chain of coroutines. Each coroutine waits a fixed
 * time, checks that the window is open and not interrupted, then moves the animator State on from
 * 1 to 4 and starts the next steps. Counter coroutines move one point per tick from the bonus and
 * the points into the currency total. InterruptCongratsAnim sets State 5, which stops every step
 * that has not yet run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
    public class MenuSlideCongrats : MenuSlide
    {
		public bool IsInterrupted
		{
			// State 5 marks an interrupted sequence. Setting false writes 0, not the state that
			// came before.
			get { return _menuAnimator.GetInteger("State") == 5; }
			set { _menuAnimator.SetInteger("State", value ? 5 : 0); }
		}

		public int AnimState
		{
			get { return _menuAnimator.GetInteger("State"); }
			set { _menuAnimator.SetInteger("State", value); }
		}

		public int StarCount
		{
			get { return _menuAnimator.GetInteger("StarCount"); }
			set { _menuAnimator.SetInteger("StarCount", value); }
		}
		
		public UtilitySpriteCounter pointsCounter;
		public UtilitySpriteCounter bonusCounter;
		public UtilitySpriteCounter currencyCounter;

		private bool _newCompletionHighScore = false;

		private int _starCount = 0;
		
		private int _pointsCurrent = 0;
		private int _pointsMax = 0;
		private int _pointsBonus = 0;
		private int _pointsCurrency = 0;



		private static MenuSlideCongrats _instance;
		public static bool CongratsAnimRunning
		{
			get {return !_instance.IsInterrupted && _instance.IsOpen;}
		}

		public static void InterruptCongratsAnim()
		{
			// Pressiong select button during the collectable display
			_instance.IsInterrupted = true;
		}

		private const float counterSpeed = 0.04f;
		private const float timeMenuOpen = 0.6f;
		private const float timeBonusGain = 1.4f;
		private const float timeCenterCollectables = 1.1f;
		private const float timePointGain = 3f;
		private const float timeStars = 2.6f;

        public override void Awake()
		{	
			_instance = this;
			
			GameProgressData.RegisterForPointGainEvent(new GuiCounterEventHandler(GainPoints));

			base.Awake();
		}
		public void OnDestroy()
		{
			// A new delegate is created here, but removal still works because delegates for the
			// same method on the same target compare equal.
			GameProgressData.UnregisterFromPointGainEvent(new GuiCounterEventHandler (GainPoints));
		}

        /// <summary>
        /// Listener for progress changes after game was won
        /// </summary>
        public void GainPoints(int level, int max, int current, int bonus)
        {
			// Currency starts from the old total, and the counters below then count it up by the
			// bonus and the points.
			_pointsCurrency = GameProgressData.GamePointsOld;
			currencyCounter.SetCounter(_pointsCurrency);

			_pointsCurrent = current;			
			pointsCounter.SetCounter(_pointsCurrent);
		
			_pointsBonus = bonus;
			bonusCounter.SetCounter(bonus);

			_pointsMax = max;
			_newCompletionHighScore = current >= max;

			_starCount = GameProgressData.GetLevelStarsLast();
			StarCount = _starCount;
			// Okay, this seems week.
			// But, the listener pattern was destroyed during the loading screens and events ar send too early.
			// So we're starting the process here.
			StartCoroutine(WaitForMenuToOpen());
        }

		private IEnumerator WaitForMenuToOpen()
		{			
			AudioManager.PlaySound(AudioClipsGUI.applause);
			yield return new WaitForSeconds(timeMenuOpen);

			// Timeline: State 1 and the bonus count start at 0.6 s, State 2 at 2.0 s, and State 3
			// with the point count at 3.1 s. State 4 follows at 6.1 s. The first star sound plays
			// 3 s after State 3 (2.4 + 0.6).
			if (!IsInterrupted && IsOpen)
			{
				AnimState = 1;
				bonusCounter.SetCounter(_pointsBonus);
				StartCoroutine(WaitForBonusGain());	
				StartCoroutine(BonusGainCounter());		
				StartCoroutine(DelayCashRegisterSound());
			}
		}

		/// <summary>
		/// Moves one point per 0.04 s tick and restarts itself while any bonus remains. For
		/// example, a bonus of 20 drains in about 0.8 s.
		/// </summary>
		private IEnumerator BonusGainCounter()
		{	
			yield return new WaitForSeconds(counterSpeed);

			if (!IsInterrupted && IsOpen && _pointsBonus > 0)
			{
				_pointsBonus--;
				_pointsCurrency++;
				currencyCounter.SetCounter(_pointsCurrency);

				StartCoroutine(BonusGainCounter());
			}
		}		

		private IEnumerator WaitForBonusGain()
		{
			// Runs in the same frame as BonusGainCounter, before its first tick, so the tier uses
			// the full bonus. For example, 12 plays the medium sound, and a bonus under 5 plays
			// nothing.
			if (_pointsBonus >= 15)
			{
				AudioManager.PlaySound(AudioClipsGUI.levelEnd_Collectible_Big);
			}
			else if (_pointsBonus >= 10)
			{
				AudioManager.PlaySound(AudioClipsGUI.levelEnd_Collectible_Medium);
			}
			else if (_pointsBonus >= 5)
			{
				AudioManager.PlaySound(AudioClipsGUI.levelEnd_Collectible_Small);
			}
			
			yield return new WaitForSeconds(timeBonusGain);
			
			if (!IsInterrupted && IsOpen)
			{
				AnimState = 2;
				StartCoroutine(WaitForCollectableCenter());
			}
		}

		private IEnumerator DelayCashRegisterSound()
		{
			yield return new WaitForSeconds(0.8f);
			if (!IsInterrupted && IsOpen)
			{
				AudioManager.PlaySound(AudioClipsGUI.cashRegister);
			}
		}

		private IEnumerator WaitForCollectableCenter()
		{
			yield return new WaitForSeconds(timeCenterCollectables);
			if (!IsInterrupted && IsOpen)
			{			
				AnimState = 3;
				StartCoroutine(WaitForPointGain());
				StartCoroutine(PointGainCounter());
				StartCoroutine(DelayCashRegisterSound());
				
				StartCoroutine(DelayStarSounds());
			}
		}

		private IEnumerator PointGainCounter()
		{	
			yield return new WaitForSeconds(counterSpeed);
			
			if (!IsInterrupted && IsOpen && _pointsCurrent > 0)
			{
				// Points drain at the same 0.04 s rate. For example, 100 points take about 4 s,
				// longer than the 3 s before State 4.
				_pointsCurrent--;
				_pointsCurrency++;
				
				pointsCounter.SetCounter(_pointsCurrent);
				currencyCounter.SetCounter(_pointsCurrency);

				StartCoroutine(PointGainCounter());
			}
		}

		private IEnumerator WaitForPointGain()
		{
			yield return new WaitForSeconds(timePointGain);
			if (!IsInterrupted && IsOpen)
			{			
				AnimState = 4;
			}
		}
		
		// This will delay the delay by time for the sake of stars sounds!
		private IEnumerator DelayStarSounds()
		{
			float time = 2.4f;
			if (time < 0f)
			{
				time = 0f;
			}

			yield return new WaitForSeconds(time);
			
			if (!IsInterrupted && IsOpen && StarCount > 0)
			{
				StartCoroutine(WaitForStar(1));
			}
		}

		// Sounds
		// 0.6 sec after showing menu, play next sound in function
		private IEnumerator WaitForStar(int stars)
		{
			yield return new WaitForSeconds(timeMenuOpen); 

			if (!IsInterrupted && IsOpen)
			{			
				// Each star sound waits 0.6 s and starts the next only while StarCount allows it.
				// Only the third star leads on to the applause in case 4, so fewer stars end
				// without applause.
				switch(stars)
				{
					case 1:
						AudioManager.PlaySound(AudioClipsGUI.star_Rating_1);
						if (StarCount > 1)
						{	
							StartCoroutine(WaitForStar(2));
						}	
						break;
						
					case 2:
						AudioManager.PlaySound(AudioClipsGUI.star_Rating_2);	
						if (StarCount > 2)
						{	
							StartCoroutine(WaitForStar(3));
						}	
						break;
					
					case 3:
						AudioManager.PlaySound(AudioClipsGUI.star_Rating_3);
						StartCoroutine(WaitForStar(4));
						break;
					
					case 4:
						AudioManager.PlaySound(AudioClipsGUI.applause);
						break;
				}
			}
		}
    }
}
