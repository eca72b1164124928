/*
 * Keeps two parameter sets for a fleet ship: the inherited base cost and damage values, and a
 * promotion set. When PromotionLevel is 0, the base set drives current and next damage, damage
 * projections and upgrade costs; any other value switches all of them to the promotion set. Each
 * value is computed through the HNExtensions compounding helpers.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class FleetShipLevelInfo : AllyLevelInfo
{

    public ObscuredDouble PromotionBaseCost;
    public ObscuredDouble PromotionBaseDamage;
    public ObscuredFloat PromotionCostCoefficient;
    public ObscuredFloat PromotionDamageCoefficient;
    private ObscuredInt _promotionLevel;

    public ObscuredInt PromotionLevel
    {
        get { return _promotionLevel; }
        set { _promotionLevel = value;  }
    }



    /// <summary>
    /// Arguments come in base/promotion pairs for cost, damage and each coefficient, followed by
    /// the two critical values; PromotionLevel is reset to 0 so the base set is in effect, and the
    /// level is reset to 0.
    /// </summary>
    public void Init(double baseCost, double promoBaseCost, double baseDamage, double promoBaseDamage, float costCoeff, float promoCostCeoff, float damageCoeff, float promoDamageCoeff, float critRate, float critMul)
    {

        BaseCost = baseCost;
        PromotionBaseCost = promoBaseCost;
        BaseDamage = baseDamage;
        PromotionBaseDamage = promoBaseDamage;
        CostCoefficient = costCoeff;
        PromotionCostCoefficient = promoCostCeoff;
        DamageCoefficient = damageCoeff;
        PromotionDamageCoefficient = promoDamageCoeff;
        BaseCriticalRate = critRate;
        BaseCriticalDamageMultiplier = critMul;
        PromotionLevel = 0;
        SetLevel(0);
    }

    public override void ProcessLevels()
    {
        if(PromotionLevel == 0)
        {
            CurrentLevelDamage = HNExtensions.GetCompoundedValueSummated(BaseDamage, (float)DamageCoefficient, CurrentLevel - 1);
            NextLevelDamage = HNExtensions.GetCompoundedValueSummated(BaseDamage, (float)DamageCoefficient, CurrentLevel);
        }
        else
        {
            CurrentLevelDamage = HNExtensions.GetCompoundedValueSummated(PromotionBaseDamage, (float)PromotionDamageCoefficient, CurrentLevel - 1);
            NextLevelDamage = HNExtensions.GetCompoundedValueSummated(PromotionBaseDamage, (float)PromotionDamageCoefficient, CurrentLevel);
        }
        
    }

    /// <summary>
    /// Projects damage numberOfLevels beyond CurrentLevel with the same formula as NextLevelDamage;
    /// with numberOfLevels 0 it equals NextLevelDamage.
    /// </summary>
    public double GetDamageAfterLevels(int numberOfLevels)
    {
        if (PromotionLevel == 0) return HNExtensions.GetCompoundedValueSummated(BaseDamage, (float)DamageCoefficient, CurrentLevel + numberOfLevels);
        else return HNExtensions.GetCompoundedValueSummated(PromotionBaseDamage, (float)PromotionDamageCoefficient, CurrentLevel + numberOfLevels);
    }

    /// <summary>
    /// Takes an absolute level, not an offset from CurrentLevel.
    /// </summary>
    public double GetUpgradeCostAtLevel(int specificLevel)
    {
        if (PromotionLevel == 0) return HNExtensions.GetCompoundedValue(BaseCost, (float)CostCoefficient, specificLevel);
        else return HNExtensions.GetCompoundedValue(PromotionBaseCost, (float)PromotionCostCoefficient, specificLevel);
    }
}
