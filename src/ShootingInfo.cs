/*
 * Spawns pooled projectiles at each of a ship's shooting positions, with one subclass each for
 * player, fleet and enemy ships. Init must supply the positions, default prefab and speed before
 * firing. The three-argument Shoot forwards to the subclass's prefab overload with that default
 * prefab. Player and fleet shots draw from the player projectile pool and give the full damage to
 * one randomly chosen projectile and zero to the rest. Each of those projectiles then homes from a
 * randomized upward direction. Enemy shots draw from the enemy pool and fly straight down.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Sirenix.OdinInspector;
using PathologicalGames;
using UnityEngine;

[Serializable]
public abstract class ShootingInfo
{
	[ReadOnly]
	public GameObject[] ShootingPositions;
	[ReadOnly]
	public GameObject ProjectilePrefab;

	[ReadOnly]
	public ObscuredFloat ProjectileSpeed;

	public abstract void Shoot(float scale, double damage, GameObject prefab, bool isCrit = false);

	public virtual void Init(GameObject[] shootingPos, GameObject projPrefab, float speed)
	{
		ShootingPositions = shootingPos;
		ProjectilePrefab = projPrefab;
		ProjectileSpeed = speed;
	}

	public virtual void Shoot(float scale, double damage, bool isCrit = false)
	{
		Shoot(scale, damage, ProjectilePrefab, isCrit);
	}
}

[Serializable]
public class PlayerShipShootingInfo : ShootingInfo {

	public Transform turretTransform;

	public override void Shoot(float scale, double damage, GameObject prefab, bool isCrit = false)
	{
		// Range with int arguments excludes the upper bound, so the index is always a valid
		// position. With no positions, the loop doesn't run.
		int randomIndex = UnityEngine.Random.Range(0, ShootingPositions.Length);
	
		for(int i = 0; i < ShootingPositions.Length; i++)
		{
			Transform newProj = PoolManager.Pools["Projectiles_Player"].Spawn(prefab.transform);
			newProj.position = ShootingPositions[i].transform.position;
			// Sets the absolute rotation from world up to the muzzle's up, so reuse from the pool
			// keeps the right facing.
			newProj.rotation = Quaternion.FromToRotation(Vector3.up, ShootingPositions[i].transform.up);
			newProj.localScale = Vector3.one * scale;

			//Set the proper projectile to have the giant damage (out of all projectiles from the same turret)
			if (i == randomIndex)
				newProj.GetComponent<PlayerProjectile>().Spawn(damage, isCrit);
			else
				newProj.GetComponent<PlayerProjectile>().Spawn(0, isCrit);

			//Attempt to perform more like Hyper Scape
			Vector3 inputDir = Vector3.zero;

			// Picks left or right at even odds, then a sideways offset of 0.1 to 0.4 in that
			// direction.
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				inputDir.x = UnityEngine.Random.Range(0.1f, 0.4f);
			}
			else
			{
				inputDir.x = UnityEngine.Random.Range(-0.1f, -0.4f);
			}

			inputDir.y = UnityEngine.Random.Range(0.2f, 0.5f);
			// Example: x 0.3 and y 0.4 normalize to 0.6 and 0.8, so HomingMovement gets only the
			// direction, kept within an upward cone.
			inputDir.Normalize();

			HomingMovement homing = newProj.GetComponent<HomingMovement>();
			homing.Init(inputDir);
		}

		//Only animate turret animation on turrets
		if (turretTransform == null)
			return;

		// If a tween is already running on the turret, it is restarted instead of stacking a
		// second recoil. The recoil moves the turret down 0.2 and back over two yoyo loops.
		if (!DOTween.IsTweening(turretTransform))
			turretTransform.DOLocalMoveY(-0.2f, 0.15f).SetEase(Ease.InOutBounce).SetLoops(2, LoopType.Yoyo);
		else
			turretTransform.DORestart();
	}
}

[Serializable]
public class FleetShipShootingInfo : ShootingInfo
{
	public override void Shoot(float scale, double damage, GameObject prefab, bool isCrit = false)
	{
		int randomIndex = UnityEngine.Random.Range(0, ShootingPositions.Length);

		for (int i = 0; i < ShootingPositions.Length; i++)
		{
			Transform newProj = PoolManager.Pools["Projectiles_Player"].Spawn(prefab.transform);
			newProj.position = ShootingPositions[i].transform.position;
			newProj.rotation = Quaternion.FromToRotation(Vector3.up, ShootingPositions[i].transform.up);
			newProj.localScale = Vector3.one * scale;

			//Set the proper projectile to have the giant damage (out of all projectiles from the same turret)
			if (i == randomIndex)
				newProj.GetComponent<FleetProjectile>().Spawn(damage, isCrit);
			else
				newProj.GetComponent<FleetProjectile>().Spawn(0, isCrit);

			//Attempt to perform more like Hyper Scape
			Vector3 inputDir = Vector3.zero;

			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				inputDir.x = UnityEngine.Random.Range(0.1f, 0.4f);
			}
			else
			{
				inputDir.x = UnityEngine.Random.Range(-0.1f, -0.4f);
			}

			inputDir.y = UnityEngine.Random.Range(0.2f, 0.5f);
			inputDir.Normalize();

			HomingMovement homing = newProj.GetComponent<HomingMovement>();
			homing.Init(inputDir);
		}
	}
}

[Serializable]
public class EnemyShipShootingInfo : ShootingInfo
{
	public override void Shoot(float scale, double damage, GameObject prefab, bool isCrit = false)
	{
		int randomIndex = UnityEngine.Random.Range(0, ShootingPositions.Length);

		for (int i = 0; i < ShootingPositions.Length; i++)
		{
			Transform newProj = PoolManager.Pools["Projectiles_Enemy"].Spawn(prefab.transform);
			newProj.position = ShootingPositions[i].transform.position;
			// Rotating from up to down points every enemy projectile straight down, whatever the
			// muzzle's orientation.
			newProj.rotation = Quaternion.FromToRotation(Vector3.up, -Vector3.up);
			newProj.localScale = Vector3.one * scale;

			newProj.GetComponent<EnemyProjectile>().Spawn(damage);

			DirectionMovement directional = newProj.GetComponent<DirectionMovement>();
			directional.Init(-Vector3.up);
		}
	}
}
