/*
 * On enable, turns off emission on every child particle system, waits one frame, then turns
 * emission back on and restarts each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;
	
	void OnEnable ()
	{
		systems=GetComponentsInChildren<ParticleSystem>();

		foreach(ParticleSystem system in systems)
		{
			system.enableEmission=false;
		}
		StartCoroutine("WaitFrame");
	}

	private IEnumerator WaitFrame ()
	{
		yield return null;

		foreach(ParticleSystem ps in systems)
		{
			ps.enableEmission=true;
			ps.Play(true);
		}
	}
}
