/*
 * Player ship level data loaded from a PlayerShipConfig. It computes current and next damage like
 * the other allied types and adds a stepwise damage multiplier.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerShipLevelInfo : AllyLevelInfo
{
    public PlayerShipConfig Config;

    public double GetDamageMultiplier(int level)
    {
        // The multiplier is the coefficient raised to the number of completed intervals; with
        // interval 25 and coefficient 2, level 60 gives 2 intervals and a multiplier of 4.
        int DamageMul = Mathf.FloorToInt(level / Config.DamageMultiplierLevelInterval);
        return Math.Pow((double)Config.DamageMultiplierCoefficient, (double) DamageMul); 
    }

    public void Init(PlayerShipConfig config)
    {
        // Config is kept because GetDamageMultiplier reads it later.
        Config = config;
        BaseDamage = config.BaseDamage;
        DamageCoefficient = config.DamageIncrementCoefficient;
        BaseCost = config.BaseCost;
        CostCoefficient = config.UpgradeCostCoefficient;
        BaseCriticalRate = config.BaseCriticalRate;
        BaseCriticalDamageMultiplier = config.BaseCriticalDamageMultiplier;
        SetLevel(0);
        Debug.Log("Setting base damage: " + BaseDamage);
    }

    public override void ProcessLevels()
    {
        CurrentLevelDamage = HNExtensions.GetCompoundedValueSummated(BaseDamage, (float)DamageCoefficient, CurrentLevel - 1);
        NextLevelDamage = HNExtensions.GetCompoundedValueSummated(BaseDamage, (float)DamageCoefficient, CurrentLevel);
    }

    public double GetDamageAfterLevels(int numberOfLevels)
    {
        return HNExtensions.GetCompoundedValueSummated(BaseDamage, (float)DamageCoefficient, CurrentLevel + numberOfLevels);
    }
}
