/*
 * Sets calledMenu to Tutorial when MenuSlideTutorial.ShowAtStart is set, otherwise to Hud, before
 * the base SetActive runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
    public class MenuSlideLevelFade : MenuSlideTimed
    {
		public override void SetActive(bool activate)
		{	
			if (MenuSlideTutorial.ShowAtStart)
			{
				this.calledMenu = CalledMenu.Tutorial;
			}
			else
			{
				this.calledMenu = CalledMenu.Hud;
			}

			base.SetActive(activate);
		}
    }
}
