using System;

/// <summary>
/// The number indexes the stat's language term (TechnologyStatPrefix + value) and is saved in
/// TechnologySaveData; the order follows Technology.ApplyBenefits.
/// </summary>
[Serializable]
public enum TechnologyType
{
	None,
	PlayerShipDamageMultiplier,
	FleetShipDamageMultiplier,
	ASMultiplier,
	CriticalRate,
	CriticalDamageMultiplier,
	BossHPReduction,
	PlayerHPIncrement,
	UpgradeDiscount,
	GoldDropMultiplier,
	IdleGoldMultiplier,
	IdleGoldDurationMultiplier,
	AbilityCooldownReductionMultiplier,
	AbilityEffectivenessMultiplier,
	CreditPayoutMultiplier,
	DamageToBossMultiplier,
	GoldenEnemySpawnRate,
	AreaSizeReduction,
	StartDistanceReduction
}
