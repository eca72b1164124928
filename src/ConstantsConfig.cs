/*
 * Asset of plain float multipliers and rates, grouped by damage, critical hits, gold, abilities,
 * spawns, credits, boss and area values, and player settings. It holds no logic, so whatever
 * scaling these numbers apply happens in the code that reads them.
 */
using UnityEngine;

public class ConstantsConfig : ScriptableObject
{
    public float AllASMultiplier;
    public float AllDamageMultiplier;
    public float DamageToBossMultiplier;
    public float PremiumDamageMultiplier;
    public float TechAllDamageMultiplier;
    public float TechPlayerShipDamageMultiplier;
    public float TechFleetShipDamageMultiplier;

    public float AllCriticalRate;
    public float AllCriticalDamageMultiplier;

    public float AllGoldMultiplier;
    public float IdleGoldMultiplier;
    public float IdleGoldDurationMultiplier;
    public float GoldDropMultiplier;
    public float GoldenEnemyGoldDropMultiplier;
    public float PremiumGoldMultiplier;

    public float AbilityEffectivenessMultiplier;
    public float AbilityCooldownReductionMultiplier;

    public float GoldenEnemySpawnRate;
    public float CrystalDropRate;

    public float CreditPayoutMultiplier;
    public float PremiumCreditPayoutMultiplier;

    public float BossTimerMultiplier;
    public float AreaSizeReduction;
    public float BossHPReduction;

    public float PlayerHPMultiplier;
    /// <summary>
    /// UpgradeDiscount and StartingDistanceReduction sit with the player settings and are plain
    /// floats with no default values.
    /// </summary>
    public float UpgradeDiscount;
    public float StartingDistanceReduction;
}
