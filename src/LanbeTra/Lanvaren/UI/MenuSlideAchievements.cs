/*
 * When the achievement window opens, it gives the just-perfected wheel to the animator and plays
 * applause if there is one. It then shows each wheel as locked or unlocked from its saved state.
 * Closing resets the animator value to -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
    public class MenuSlideAchievements : MenuSlide
    {
		public int PerfectWheel
		{
			get { return _menuAnimator.GetInteger("UnlockedWheel"); }
			set { _menuAnimator.SetInteger("UnlockedWheel", value); }
		}

		public Text[] lockedNumbers;
		public Image[] lockedImages;
		public Image[] unlockedImages;
		
		public override void Awake()
		{
			this.menuType = CalledMenu.Achievments;
			base.Awake();
		}

		public override void SetActive(bool activate)
		{	
			base.SetActive(activate);

			if (activate)
			{	
				int wheel = LevelManager.JustPerfectedWheel;
				PerfectWheel = wheel;
				
				if (wheel != -1)
				{
					AudioManager.PlaySound(AudioClipsGUI.applause);
				}
				
				for (int i = 0; i < GameProgressData.WHEELS_COUNT; i++)
				{
					// GameProgressData numbers wheels from 1, but array slot i serves wheel i+1,
					// so all three arrays need WHEELS_COUNT entries.
					int wheelIndex = i+1;
					if (GameProgressData.GetWheelPerfectedState(wheelIndex))
					{
						lockedNumbers[i].enabled = false;
						lockedImages[i].enabled = false;
						unlockedImages[i].enabled = true;
					}
					else
					{
						lockedNumbers[i].enabled = true;
						lockedImages[i].enabled = true;
						unlockedImages[i].enabled = false;
					}
				}
			}
			else
			{
				PerfectWheel = -1;
			}
		}
    }
}
