/*
 * Polls the particle system twice a second after enabling and returns this transform to the
 * "Particles" pool once neither it nor its children have live particles.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAutoDespawn : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive()
	{
		var wait = new WaitForSeconds(0.5f);
		var ps = this.GetComponent<ParticleSystem>();

		while (ps != null)
		{
			yield return wait;
			if (!ps.IsAlive(true))
			{
				PoolManager.Pools["Particles"].Despawn(transform);
				break;
			}
		}
	}
}
