/*
 * Counts down effectDuration seconds from each enable, then stops the particle system including
 * its children and disables any CFX3_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;

	private float effectTimer;

	void OnEnable()
	{
		effectTimer = effectDuration;
	}

	void Update ()
	{
		if(effectTimer>0)
		{
			effectTimer -= Time.deltaTime;

			if(effectTimer<=0)
			{
				particleSystem.Stop(true);

				CFX3_Demo_Translate demoTransform = gameObject.GetComponent<CFX3_Demo_Translate>();

				if(demoTransform!=null)
				{
					demoTransform.enabled = false;
				}
			}
		}
	}
}
