/*
 * Ends the level when collected: the first layer-8 trigger on any instance pauses the level and
 * sets a static flag blocking every instance, and CompleteLevel runs only when the star
 * disappears.
 */
using UnityEngine;
using LanbeTra.Lanvaren.UI;

namespace LanbeTra.Lanvaren
{
	public class LevelEndCollectible : StarControl
	{
		static private bool collectable=true;

		public enum Size
		{
			Small,
			Medium,
			Big
		}

		public Size levelEndSize;
		private float _endTime;
		private bool _levelCompleted;

		public override void Awake()
		{
			base.Awake();
			// Static, so each new instance's Awake reopens collection.
			collectable=true;
		}

		public override void OnTriggerEnter2D (Collider2D c)
		{
			if(collectable)
			{
				if(c.gameObject.layer==8 && !_wasCollected)
				{
					base.OnTriggerEnter2D (c);
					LevelManager.PauseLevel(true);
					collectable=false;
				}
			}
		}

		public override void StartFeedBack ()
		{
			GameProgressManager.Collect(points,true);

			StartCoroutine(DelayDissappear());

		}

		public override void OnDisappear ()
		{
			LevelManager.CompleteLevel();
		}
	}
}
