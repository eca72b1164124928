/*
 * Computes a compounded multiplier from BaseMainShipDamageMulitipler and DamageCoefficient, and an
 * upgrade cost from BaseCost and CostCoefficient. Init stores the six parameters and resets to
 * level 0, and both results come from the HNExtensions helpers.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class DroneLevelInfo : LevelInfo
{
    public ObscuredDouble BaseCost;
    public ObscuredFloat CostCoefficient;

    public ObscuredDouble BaseMainShipDamageMulitipler;
    public ObscuredFloat DamageCoefficient;   

    public ObscuredFloat BaseCriticalRate;
    public ObscuredFloat BaseCriticalDamageMultiplier;

    public ObscuredDouble CurrenDamageMulitplier;
    public ObscuredDouble NextLevelDamageMultiplier;



    public void Init(double baseDamage,float damageCoeff, double baseCost, float costCoeff, float critRate, float critMul)
    {
        BaseMainShipDamageMulitipler = baseDamage;
        DamageCoefficient = damageCoeff;
        BaseCost = baseCost;
        CostCoefficient = costCoeff;
        BaseCriticalRate = critRate;
        BaseCriticalDamageMultiplier = critMul;
        SetLevel(0);
    }

    public override void ProcessLevels()
    {
        // The current multiplier is evaluated at CurrentLevel - 1 and the next at CurrentLevel, so
        // the pair is always one step apart; at level 0 the current value is evaluated at -1.
        CurrenDamageMulitplier = HNExtensions.GetCompoundedValueSummated(BaseMainShipDamageMulitipler, (float)DamageCoefficient, CurrentLevel - 1);
        NextLevelDamageMultiplier = HNExtensions.GetCompoundedValueSummated(BaseMainShipDamageMulitipler, (float)DamageCoefficient, CurrentLevel);
    }

    /// <summary>
    /// Takes an absolute level, not an offset from CurrentLevel.
    /// </summary>
    public double GetUpgradeCostAtLevel(int specificLevel)
    {
        return HNExtensions.GetCompoundedValue(BaseCost, (float)CostCoefficient, specificLevel);
    }

}
