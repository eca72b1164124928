/*
 * Plays a salvo particle system and turns each rocket explosion reported by Listener into
 * projectile damage on the enemy ship, while a coroutine repeats the salvo sound until Despawn
 * stops both.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Sprites;

public class SalvoParticleSystem : MonoBehaviour
{
	public ParticleCollideListener Listener;

	private ObscuredFloat DamageEachSalvo;
	private ParticleSystem ParentParticleSystem;

	private Coroutine SFXRoutine;
	void Awake()
	{
		ParentParticleSystem = GetComponent<ParticleSystem>();
		Listener.OnRocketExploded += DealDamage;
	}


	public void Spawn(ObscuredFloat damagePercentage)
	{
		if(ParentParticleSystem == null)
			ParentParticleSystem = GetComponent<ParticleSystem>();

		DamageEachSalvo = damagePercentage;
		ParentParticleSystem.Play(true);
		
		// The sound interval is the emission rate divided by 60: at 30 particles per second, a
		// sound plays every 0.5 seconds after a first wait of the same length.
		float interval = ParentParticleSystem.emission.rateOverTime.constant / 60;

		SFXRoutine = StartCoroutine(PlaySFX(interval));
	}
	
	public void Despawn()
	{
		if(ParentParticleSystem == null)
			ParentParticleSystem = GetComponent<ParticleSystem>();
			
		ParentParticleSystem.Stop(true);
		StopCoroutine(SFXRoutine);
	}

	private void DealDamage(Vector3 damagePos)
	{
		// DamageEachSalvo is a percentage of the player's level damage: 200 damage at 15 gives 30
		// per explosion.
		double damageValue = Singleton<GameManager>.Instance.PlayerShipObject.GetCurrentLevelDamage() * ((float) DamageEachSalvo / 100);
		Singleton<EnemyShipManager>.Instance.TakeDamage(damageValue, DamageType.Projectile, damagePos, false);
	}

	private IEnumerator PlaySFX(float interval)
	{
		var wait = new WaitForSeconds(interval);
		yield return wait;

		while(true)
		{
			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_SALVO);
			yield return wait;
		}
	}
}
