/*
 * Tracks the player ship's health, scaling the maximum by a shared HP multiplier and broadcasting
 * the health fraction through a static event after each change. Regenerate and TakeDamage clamp
 * health and toggle the shield's critical state when health crosses the critical threshold.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class PlayerHealthInfo : HealthInfo
{
	public delegate void HealthChanged(float damagePercent);

	public static HealthChanged HealthChangedEvent;

	private double baseHP;

	[SerializeField]
	private float criticalHealthPercentage = 0.2f;

	public float HealthPercentage
	{
		get
		{
			return (float)(CurrentHealth / MaximumHealth);
		}
	}

	public void Init(double maxHP)
	{
		baseHP = maxHP;
		MaximumHealth = baseHP;
		ResetHP();

		Singleton<GameManager>.Instance.Variables.PlayerHPMultiplier.OnValueChanged += PlayerMaxHPChanged;
	}

	private void PlayerMaxHPChanged()
	{
		double healthPercentage = CurrentHealth / MaximumHealth;

		// Rebuilt from the stored base, not the current maximum, so repeated multiplier changes
		// don't compound. Example: base 100 with multiplier 2 gives 200. Current health is left as
		// is, so the reported fraction shifts.
		MaximumHealth = baseHP * Singleton<GameManager>.Instance.Variables.PlayerHPMultiplier.Value;

		if (HealthChangedEvent != null)
			HealthChangedEvent(HealthPercentage);
	}

	private void ResetHP()
	{
		CurrentHealth = MaximumHealth;
		if (HealthChangedEvent != null)
			HealthChangedEvent(HealthPercentage);
	}

	public void Regenerate(double regenAmount)
	{
		double previousHealth = CurrentHealth;

		CurrentHealth += regenAmount;
		if (CurrentHealth > MaximumHealth)
			CurrentHealth = MaximumHealth;

		double criticalThreshold = MaximumHealth * criticalHealthPercentage;
		// Critical state is cleared only on an upward crossing, so healing that stays on one side
		// of the threshold doesn't toggle it.
		if(previousHealth <= criticalThreshold && CurrentHealth > criticalThreshold)
		{
			Singleton<GameManager>.Instance.PlayerShipObject.shield.SetCritical(false);
		}
		if (HealthChangedEvent != null)
			HealthChangedEvent(HealthPercentage);
	}

	public void TakeDamage(double damageAmount)
	{
		if (Singleton<EnemyShipManager>.Instance.isRetreating)
		{
			return;
		}
		
		if (damageAmount <= 0)
			return;

		double previousHealth = CurrentHealth;
		CurrentHealth -= damageAmount;

		if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal)
		{
			// Against normal enemies, health can't fall below 75% of maximum. With a maximum of
			// 1000, a hit that would leave 600 leaves 750.
			if(CurrentHealth < MaximumHealth * 0.75)
			{ 
				CurrentHealth = MaximumHealth * 0.75;
			}
		}

		double criticalThreshold = MaximumHealth * criticalHealthPercentage;
		if (previousHealth > criticalThreshold && CurrentHealth <= criticalThreshold)
		{
			Singleton<GameManager>.Instance.PlayerShipObject.shield.SetCritical(true);
		}

		if (CurrentHealth <= 0)
		{
			CurrentHealth = 0;
			// Reaching zero triggers the boss-failure path only for the three boss types;
			// otherwise health just stays at zero.
			if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.DailyBoss 
				|| Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss
				|| Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss
				)
			{
				Singleton<EnemyShipManager>.Instance.UnableToKillBoss();
			}
		}

		if (HealthChangedEvent != null)
			HealthChangedEvent(HealthPercentage);
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_IMPACT_SHIELD);
	}
}
