using System;

/// <summary>
/// Saved in ShopSaveData; grouped as ShopConfig lists them: consumables, boosts, then the store
/// items in ShopSKUItem's order.
/// </summary>
[Serializable]
public enum ShopItemType
{
	GoldBurst,
	AbilityRefresh,
	EnemyKiller,
	AutoTapper,
	DamageBoost,
	GoldBoost,
	DataBoost,
	SKU1,
	SKU2,
	SKU3,
	SKU4,
	SKU5,
	SKU6,
	RestorePurchases,
	HyperDrone
}
