/*
 * Two serialisable structs attach display data to a FleetShipUpgradeStats value: either a name,
 * description and icon, or a value string.
 */
using System;
using UnityEngine;

[Serializable]
public struct FleetStatData
{
    public FleetShipUpgradeStats StatType;
    public string StatName, StatDescription;
    public Sprite Icon;
}

[Serializable]
public struct FleetMultiplierString
{
    public FleetShipUpgradeStats Stat;
    public string strValue;
}
