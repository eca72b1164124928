/*
 * Holds the cost, damage and critical-hit parameters shared by allied unit types. ProcessLevels
 * does nothing here; subclasses override it to fill CurrentLevelDamage and NextLevelDamage.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class AllyLevelInfo : LevelInfo
{
    public ObscuredDouble BaseCost;
    public ObscuredFloat CostCoefficient;
  
    public ObscuredDouble BaseDamage;
    public ObscuredFloat DamageCoefficient;

    public ObscuredFloat BaseCriticalRate;
    public ObscuredFloat BaseCriticalDamageMultiplier;

    public ObscuredDouble CurrentLevelDamage;
    public ObscuredDouble NextLevelDamage;



    public override void ProcessLevels()
    {
        
    }
}
