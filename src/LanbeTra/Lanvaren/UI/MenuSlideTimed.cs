using System.Collections;

using UnityEngine;

using LanbeTra.Lanvaren.UI;
using Fabric.Answers;

namespace LanbeTra.Lanvaren.UI
{
	public class MenuSlideTimed : MenuSlide
	{
		public CalledMenu calledMenu;
		public float stayTimeMax = 3;

		bool _timerIsBlocked = false;
		IEnumerator _timer;

		protected void BlockTimer(bool block)
		{
			_timerIsBlocked = block;
		}

		public override void SetActive(bool activate)
		{
			base.SetActive(activate);

			// The timer of an earlier opening stops, so it cannot move on a slide opened again.
			if (_timer != null) StopCoroutine(_timer);
			_timer = TimeActivity();
			// A blocked timer means the slide stays until something else closes it.
			if (activate && !_timerIsBlocked) StartCoroutine(_timer);
		}

		/// <summary>
		/// After stayTimeMax seconds (3 by default) the slide moves on to calledMenu unless it was
		/// closed first.
		/// </summary>
		private IEnumerator TimeActivity()
		{
			yield return new WaitForSeconds(stayTimeMax);

			// if the slide did not close in the meantime, make it call its following menu
			if (IsOpen) MenuManager.ShowMenu(calledMenu);
		}
	}
}
