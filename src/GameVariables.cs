/*
 * Holds the game-wide ModifiableStats that other code reads and adjusts, plus per-ship bonus sets
 * for the player ship and each fleet ship. Seed reflects over the public instance fields declared
 * directly on ConstantsConfig and copies each value into the base of the field here with the same
 * name. Bonuses are left alone, so they may be added before or after seeding.
 */
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The live global multipliers behind GameManager.Variables. Each field is named after the
/// ConstantsConfig field that seeds its base value; QTESpawnRate is seeded from QTEConfig.
/// </summary>
public class GameVariables
{
    /// <summary>
    /// Each stat starts with base 0 and bonus 0, so it reads 0 until Seed or another call sets its
    /// base.
    /// </summary>
    public ModifiableStat AllASMultiplier = new ModifiableStat();
    public ModifiableStat AllDamageMultiplier = new ModifiableStat();
    public ModifiableStat DamageToBossMultiplier = new ModifiableStat();
    public ModifiableStat PremiumDamageMultiplier = new ModifiableStat();
    public ModifiableStat TechAllDamageMultiplier = new ModifiableStat();
    public ModifiableStat TechPlayerShipDamageMultiplier = new ModifiableStat();
    public ModifiableStat TechFleetShipDamageMultiplier = new ModifiableStat();

    public ModifiableStat AllCriticalRate = new ModifiableStat();
    public ModifiableStat AllCriticalDamageMultiplier = new ModifiableStat();

    public ModifiableStat AllGoldMultiplier = new ModifiableStat();
    public ModifiableStat IdleGoldMultiplier = new ModifiableStat();
    public ModifiableStat IdleGoldDurationMultiplier = new ModifiableStat();
    public ModifiableStat GoldDropMultiplier = new ModifiableStat();
    public ModifiableStat GoldenEnemyGoldDropMultiplier = new ModifiableStat();
    public ModifiableStat PremiumGoldMultiplier = new ModifiableStat();

    public ModifiableStat AbilityEffectivenessMultiplier = new ModifiableStat();
    public ModifiableStat AbilityCooldownReductionMultiplier = new ModifiableStat();

    public ModifiableStat GoldenEnemySpawnRate = new ModifiableStat();
    public ModifiableStat CrystalDropRate = new ModifiableStat();

    public ModifiableStat CreditPayoutMultiplier = new ModifiableStat();
    public ModifiableStat PremiumCreditPayoutMultiplier = new ModifiableStat();

    public ModifiableStat BossTimerMultiplier = new ModifiableStat();
    public ModifiableStat AreaSizeReduction = new ModifiableStat();
    public ModifiableStat BossHPReduction = new ModifiableStat();

    public ModifiableStat PlayerHPMultiplier = new ModifiableStat();
    public ModifiableStat UpgradeDiscount = new ModifiableStat();
    public ModifiableStat StartingDistanceReduction = new ModifiableStat();

    /// <summary>
    /// Seed sets a base only when ConstantsConfig has a field with the same name; any other stat
    /// keeps the base it already has.
    /// </summary>
    public ModifiableStat QTESpawnRate = new ModifiableStat();

    public ShipSpecificBonuses PlayerShipBonus = new ShipSpecificBonuses();

    /// <summary>
    /// Filled by FleetManager.Init, one entry per fleet ship.
    /// </summary>
    public Dictionary<FleetShip, ShipSpecificBonuses> FleetShipBonus = new Dictionary<FleetShip, ShipSpecificBonuses>();

    /// <summary>
    /// Copies every ConstantsConfig field into the base of the stat with the same name.
    /// </summary>
    public void Seed(ConstantsConfig constants)
    {
        // Each ConstantsConfig field name must match a public field here holding a ModifiableStat,
        // or GetField returns null and the call throws. Each value must be a boxed float, because
        // the (float) cast is an unboxing, so a double field would throw InvalidCastException.
        foreach (FieldInfo field in typeof(ConstantsConfig).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            ((ModifiableStat)typeof(GameVariables).GetField(field.Name).GetValue(this)).SetBase((float)field.GetValue(constants));
        }
    }
}
