/*
 * Save state for one fleet ship; the level starts at -1, perk levels are empty, and the repair
 * time is stored as a DateTime binary value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FleetShipSaveData
{
    public int lvl;
    public List<int> perkLvl;
    public int promotion;
    public long repairTime;

    public FleetShipSaveData()
    {
        lvl = -1;
        perkLvl = new List<int>();
        repairTime = DateTime.MinValue.ToBinary();
    }
}
