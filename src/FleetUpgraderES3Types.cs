/*
 * Holds three fleet-ship enums: a ship's state (Locked 0 to Deactivated 5, Total 6), its upgrade
 * stats (SelfDamageMultiplier 0 to DamageToBossMultiplier 7, Total 8), and the columns of its
 * Excel schema.
 */
using System;
using ES3Types;

[Serializable]
public enum FleetShipState
{
    None = -1,
    Locked,
    Normal,
    PerkUpgrade,
    Promotion,
    Maxed,
    Deactivated,
    Total
}

[Serializable]
public enum FleetShipUpgradeStats
{
    None = -1,
    SelfDamageMultiplier,
    SelfASMultiplier,
    AllDamageMultiplier,
    AllCritRate,
    AllCritDamageMultiplier,
    AllASMultiplier,
    GoldDroppedMultiplier,
    DamageToBossMultiplier,
    Total
}
public enum FleetShipExcelSchema
{
    /// <summary>
    /// Unlike the two enums above, None here is 0, so BaseCost is 1 and Total is 6.
    /// </summary>
    None,
    BaseCost,
    PromotionBaseCost,
    BaseDamage,
    PromotionBaseDamage,
    Upgrades,
    Total
}
