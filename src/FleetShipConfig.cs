/*
 * Fleet ship asset holding stat icon data, a list of ships, shared coefficients and milestones,
 * and a drone definition. Each ship has damage, cost, promotion values and perks. UpdateValues
 * copies four shared coefficients from server JSON. It then walks the fleetData array and
 * overwrites each ship's base and promotion damage and cost, and each existing perk's stat type
 * and amount, all matched by position. StatIconData maps perk levels 1 to 4 to background and
 * border sprites.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FleetShipConfig : ScriptableObject
{    
    public List<FleetStatData> AllFleetStatData;
    public StatIconData AllStatIconData;

    public List<FleetShipData> shipData;

    public CommonFleetData CommonData;
    public DroneData droneData;

    public void UpdateValues(JSONNode newData) {
        CommonData.DamageIncrementCoefficient = (float)newData["dmgCoeff"];
        CommonData.PromotionDamageIncrementCoefficient = (float)newData["promotionDmgCoeff"];
        CommonData.UpgradeCostCoefficient = (float)newData["costCoeff"];
        CommonData.PromotionUpgradeCostCoefficient = (float)newData["promotionCostCoeff"];

        var perk = newData["fleetData"].AsArray;
        // The ship count comes from the server array, while the perk count comes from the asset
        // list. The asset therefore decides how many perks are read per ship, and any extra server
        // perks are ignored.
        for (int i = 0; i < perk.Count; i++) {
            shipData[i].Data.BaseDamage = (double)perk[i]["dmg"];
            shipData[i].Data.BaseCost = (double)perk[i]["cost"];
            shipData[i].Data.PromotionBaseDamage = (double)perk[i]["promotionDmg"];
            shipData[i].Data.PromotionBaseCost = (double)perk[i]["promotionCost"];

            for (int j = 0; j < shipData[i].Data.Perks.Count; j++) {
                // The integer perk value is cast directly to FleetShipUpgradeStats, so server
                // numbers must follow that enum's numbering.
                shipData[i].Data.Perks[j].StatType = (FleetShipUpgradeStats)perk[i]["perks"][j]["perk"].AsInt;
                shipData[i].Data.Perks[j].Amount = perk[i]["perks"][j]["val"].AsFloat;
            }
        }
    }
}

[Serializable]
public class FleetShipValueData
{
    public double BaseDamage;
    public double BaseCost;
    public double PromotionBaseDamage;
    public double PromotionBaseCost;
    public List<FleetShipPerkData> Perks = new List<FleetShipPerkData>();
}

[Serializable]
public class CommonFleetData
{
    public float UpgradeCostCoefficient;
    public float PromotionUpgradeCostCoefficient;
    public float DamageIncrementCoefficient;
    public float PromotionDamageIncrementCoefficient;

    public float BaseCriticalRate;
    public float BaseCriticalDamageMultiplier;

    public float ProjectileSpeed;
    public float BaseAttacksPerSecond;

    /// <summary>
    /// FleetUpgradeMilestones and the milestone cost multiplier are asset-only values that the
    /// server update never touches.
    /// </summary>
    public int[] FleetUpgradeMilestones;
    public float FleetUpgradeMilestoneCostMultiplier;
    public int PromotionLevelMilestone;
}

[System.Serializable]
public class FleetShipData
{

    public string Name;
    public string Description;
    public Sprite UIIcon;
    public int shipIndex;

    public FleetShipValueData Data;
}

[System.Serializable]
public class FleetShipPerkData
{
    public FleetShipUpgradeStats StatType;
    public float Amount;
}

[System.Serializable]
public class StatIconData
{
    public PerkBackgroundLevelIcons AllTypeBackground;

    public Sprite LevelOneTwoBorder;
    public Sprite LevelThreeFourBorder;

    /// <summary>
    /// Each of levels 1 to 4 has its own background. Any other level logs an error and returns
    /// null.
    /// </summary>
    public Sprite GetBackground(int level) {

        if (level < 1 || level > 4)
        {
            Debug.LogError("Level not between 1 and 4");
            return null;
        }

        if (level == 1) return AllTypeBackground.LevelOne;
        if (level == 2) return AllTypeBackground.LevelTwo;
        if (level == 3) return AllTypeBackground.LevelThree;
        if (level == 4) return AllTypeBackground.LevelFour;

        return null;
    }

    /// <summary>
    /// Borders are shared in pairs. For example, level 3 and level 4 both return
    /// LevelThreeFourBorder, and any other level logs an error and returns null.
    /// </summary>
    public Sprite GetBorder(int level) {
        if (level == 1 || level == 2) return LevelOneTwoBorder;
        if (level == 3 || level == 4) return LevelThreeFourBorder;

        Debug.LogError("Level not between 1 and 4");
        return null;
    }
}

[System.Serializable]
public class DroneData
{
    public int droneIndex;
    public string Name;
    public string Description;
    public Sprite UIIcon;
    public double BaseDamageMultiplier;
    public double BaseCost;
    public float UpgradeCostCoefficient;
    public float DamageIncrementCoefficient;

    public float BaseCriticalRate;
    public float BaseCriticalDamageMultiplier;

    public float ProjectileSpeed;
    /// <summary>
    /// Drone timing is stored as a time per attack, while ships use attacks per second in
    /// CommonFleetData.
    /// </summary>
    public float BaseAttackTime;
}
