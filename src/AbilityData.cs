/*
 * Serializable data classes for abilities. AbilityData holds the fields every ability shares:
 * icon, unlock level, cost, cost coefficient, cooldown, texts and effect time. Each of the six
 * subclasses adds a base value and a per-level increase for its own effect.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class AbilityData
{
    public int index;
    public Sprite AbilityIcon;
    public int unlockLevel;
    /// <summary>
    /// BaseCost, UpgradeCostCoefficient, unlockLevel and CooldownTime are the fields
    /// AbilityConfig.UpdateValues overwrites from the cost, costCoeff, unlockLvl and cd keys.
    /// </summary>
    public double BaseCost;
    public int UpgradeCostCoefficient;
    public float CooldownTime;
    public string Name = "Ability";
    public string Description = "Ship Description";

    /// <summary>
    /// EffectTime and the subclass effect values are not touched by the server update and keep
    /// their asset values.
    /// </summary>
    public float EffectTime;
}

[System.Serializable]
public class LaserData : AbilityData
{
    public int BaseMultiplier;
    public int MultiplierIncreasePerLevel;
}

[System.Serializable]
public class SalvoData : AbilityData
{
    public float BaseDamagePercentage;
    public float PercentageIncreasePerLevel;
}

[System.Serializable]
public class BuffData : AbilityData
{
    public float BaseCritDamageIncreaseMultiplier;
    public float CritDamageIncreaseMultiplierPerLevel;
    public float AttackSpeedIncreasePercentage;
}

[System.Serializable]
public class DebuffData : AbilityData
{
    public float BaseCritRatePercentage;
    public float CritRatePercentageIncreasePerLevel;
    public float DamageAmplificationPercentage;

}


[System.Serializable]
public class DoubleAtkData : AbilityData
{
    public float BasePlayerShipDamagePercentage;
    public float PlayerShipDamagePercentagePerLevel;
}


[System.Serializable]
public class SpiritBombData : AbilityData
{
    public float BaseEnemyGoldPercentagePerTap;
    public float EnemyGoldPercentagePerTapIncreasePerLevel;
}
