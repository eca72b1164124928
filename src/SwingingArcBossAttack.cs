/*
 * Boss attack that fires projectiles in sweeping arcs. TriggerAttack starts SpawnProjectiles,
 * which shows the pre-muzzle, waits, then starts one FireRound coroutine per round, with rounds
 * spread evenly around the circle. Each round fires waves of projectiles interpolated across
 * firingAngles, waiting different delays inside and outside the MinAngle to MaxAngle band. Stop,
 * pause and resume act on the main coroutine and on every round coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;
using PathologicalGames;

public class SwingingArcBossAttack : BaseBossAttack
{
	public int NumberOfProjectiles;
	public int NumberOfWaves;
	public int NumberofRounds;
	public float DelayBetweenEachWave;
	public float DelayBetweenEachRound;
	public float OutsideDelayBetweenEachProjectile;
	public float InsideDelayBetweenEachProjectile;
	public float ProjectileSpeed;
	public float MinAngle;
	public float MaxAngle;
	public Vector2 firingAngles;
	public bool reversePerWave;

	CoroutineHandle attackCoroutine;
	CoroutineHandle[] fireCoroutines;


	public override void TriggerAttack()
	{
		base.TriggerAttack();
		attackCoroutine = Timing.RunCoroutine(SpawnProjectiles());
	}

	public override void StopAttack()
	{
		// Killing the scheduler first keeps it from starting rounds that the loop below would
		// miss.
		Timing.KillCoroutines(attackCoroutine);
		if (fireCoroutines != null && fireCoroutines.Length > 0)
		{
			for (int i = 0; i < fireCoroutines.Length; i++)
			{
				Timing.KillCoroutines(fireCoroutines[i]);
			}
		}
		base.StopAttack();
	}

	IEnumerator<float> SpawnProjectiles()
	{
		ShowPreMuzzle();
		yield return Timing.WaitForSeconds(preMuzzleDuration);

		// The offset is an integer quotient before it becomes a float. For example, 3 rounds give
		// 120 degrees and 7 give 51. Zero rounds throw a divide-by-zero.
		float angleOffset = 360 / NumberofRounds;

		// Stored so StopAttack, OnPause and OnUnPause can reach every round. It stays null until
		// the pre-muzzle wait ends.
		fireCoroutines = new CoroutineHandle[NumberofRounds];

		for (int j = 0; j < NumberofRounds; j++)
		{
			fireCoroutines[j] = Timing.RunCoroutine(FireRound(j * angleOffset));
		}
	}

	IEnumerator<float> FireRound(float angleOffset)
	{
		Transform projectileTransform = null;
		EnemyProjectile projectile = null;
		float angle = 0;
		Vector2 currentFirirngAngles = new Vector2(firingAngles.x + angleOffset, firingAngles.y + angleOffset);

		for (int i = 0; i < NumberOfWaves; i++)
		{

			for (int j = 0; j < NumberOfProjectiles; j++)
			{
				// Each projectile comes from the Projectiles_Enemy pool, appears at the first
				// spawn point, and is tracked in the base class's projectiles list.
				projectileTransform = PoolManager.Pools["Projectiles_Enemy"].Spawn(ProjectilePrefab.transform);
				projectileTransform.position = ProjectileSpawnPoints[0].transform.position;
				// j / NumberOfProjectiles runs from 0 up to but not including 1. For example, 4
				// projectiles over 0 to 90 fire at 0, 22.5, 45 and 67.5, plus the round offset.
				angle = Mathf.Lerp(currentFirirngAngles.x, currentFirirngAngles.y, (float)j / NumberOfProjectiles);
				projectileTransform.Rotate(transform.forward, angle);

				projectile = projectileTransform.GetComponent<EnemyProjectile>();
				projectiles.Add(projectile);
				projectile.Spawn(1);

				DirectionMovement projMovement = projectileTransform.GetComponent<DirectionMovement>();
				// The projectile travels along its own negative up vector after being rotated
				// about the boss's forward axis.
				projMovement.Init(-projectileTransform.up);

				// The band test uses the angle after the round offset is added.
				if (angle > MinAngle && angle < MaxAngle)
				{
					yield return Timing.WaitForSeconds(InsideDelayBetweenEachProjectile);
				}
				else
				{
					yield return Timing.WaitForSeconds(OutsideDelayBetweenEachProjectile);
				}

			}

			if (reversePerWave)
			{
				// Both ends are rebuilt from firingAngles in swapped order, so every wave after
				// the first sweeps from y to x. The direction does not flip back.
				currentFirirngAngles.x = firingAngles.y + angleOffset;
				currentFirirngAngles.y = firingAngles.x + angleOffset;
			}

			yield return Timing.WaitForSeconds(DelayBetweenEachWave);
		}
	}

	protected override void OnPause()
	{
		// Pauses the scheduler, then each round, then lets the base class pause.
		Timing.PauseCoroutines(attackCoroutine);

		if(fireCoroutines != null)
		{
			for (int i = 0; i < fireCoroutines.Length; i++)
			{
				Timing.PauseCoroutines(fireCoroutines[i]);
			}
		}
		base.OnPause();
	}

	protected override void OnUnPause()
	{
		// The base class resumes first here, the reverse of the order in OnPause.
		base.OnUnPause();
		Timing.ResumeCoroutines(attackCoroutine);

		if (fireCoroutines != null)
		{
			for (int i = 0; i < fireCoroutines.Length; i++)
			{
				Timing.ResumeCoroutines(fireCoroutines[i]);
			}
		}
	}
}
