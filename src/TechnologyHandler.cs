/*
 * Keeps the runtime list of technologies built from config, saves and loads their state matched by
 * stat, and derives research cost and the damage multiplier. Init must run before Load: Init
 * builds each Technology with its UI element, and Load fills them from save data. Load also
 * attaches CalculateTotalLevels to the static Technology events, so totalTechLevels follows later
 * unlocks, research, level-ups and revokes. The research cost, and part of the multiplier, are
 * indexed by how many technologies have been researched.
 */
using System;
using System.Collections.Generic;
using BreakInfinity;
using UnityEngine;

public class TechnologyHandler : Singleton<TechnologyHandler>, ISaveable
{
    public List<Technology> TechnologyList;
    public List<Technology> UnlockedTechnologies;
    public List<Technology> ResearchedTechnologies;

    public TechnologyConfig Config;

    public TechnologyWindow techWindow;

    private int _totalTechLevels;


    public int totalTechLevels => _totalTechLevels;

    /// <summary>
    /// Indexed by the researched count, so TechnologyResearchCosts needs an entry for every
    /// research step the game allows.
    /// </summary>
    public double NextTechnologyUnlockCost => Config.TechnologyResearchCosts[ResearchedTechnologies.Count];

    /// <summary>
    /// Cost of the most recently researched step, or 0 when none has been researched.
    /// </summary>
    public double LastTechnologyUnlockCost
    {
        get
        {
            if (ResearchedTechnologies.Count > 0)
            {
                return Config.TechnologyResearchCosts[ResearchedTechnologies.Count - 1];
            }
            else
            {
                return 0;
            }
        }
    }


    /// <summary>
    /// 1 plus the step bonus for the researched count plus a bonus per total level. Example: 2
    /// researched with bonus 0.5 at index 1, 10 levels at 0.02 each, gives 1 + 0.5 + 0.2 = 1.7.
    /// With nothing researched the level bonus is not added either.
    /// </summary>
    public float TechDamageMultiplier
    {
        get
        {
            float val = 1f;
            if (ResearchedTechnologies.Count > 0)
            {
                val = val + Config.TechnologyDamageMultiplier[ResearchedTechnologies.Count - 1] +
                      (_totalTechLevels * Config.techLevelMultiplier);
            }

            return val;
        }
    }

    private float AffectedAmount;


    public void Init()
    {
        TechnologyList = new List<Technology>();
        UnlockedTechnologies = new List<Technology>();
        ResearchedTechnologies = new List<Technology>();
        techWindow.Init();
        for (var i = 0; i < Config.Technologies.Count; i++)
        {
            Technology tech = new Technology();
            tech.Init(Config.Technologies[i], techWindow.CreateTechElement(Config.Technologies[i]));
            TechnologyList.Add(tech);
        }
    }

    public void Save()
    {
        for (int i = 0; i < TechnologyList.Count; i++)
        {
            // Entries are matched by stat, so their order in the save list does not matter.
            int index = Singleton<SaveManager>.Instance.WorkingGameData.Tech.FindIndex(
                item => item.Stat == TechnologyList[i].Data.Stat);
            // On an unsaved technology this adds it and moves on to the next technology.
            if (index == -1)
            {
                Singleton<SaveManager>.Instance.WorkingGameData.Tech.Add(TechnologyList[i].Save());
                continue;
            }

            Singleton<SaveManager>.Instance.WorkingGameData.Tech[index] = TechnologyList[i].Save();
        }
    }

    public void Load()
    {
        for (int i = 0; i < TechnologyList.Count; i++)
        {
            int index = Singleton<SaveManager>.Instance.WorkingGameData.Tech.FindIndex(
                item => item.Stat == TechnologyList[i].Data.Stat);
            // A technology missing from the save is first stored from its current state, so every
            // technology has a save entry after Load.
            if (index == -1)
            {
                Singleton<SaveManager>.Instance.WorkingGameData.Tech.Add(TechnologyList[i].Save());
                index = Singleton<SaveManager>.Instance.WorkingGameData.Tech.Count - 1;
            }

            TechnologyList[i].Load(Singleton<SaveManager>.Instance.WorkingGameData.Tech[index]);
        }

        techWindow.EvaluateButton();
        CalculateTotalLevels();
        Technology.TechUnlockedEvent += CalculateTotalLevels;
        Technology.TechResearchedEvent += CalculateTotalLevels;
        Technology.TechLeveledEvent += CalculateTotalLevels;
        Technology.TechRevokeEvent += CalculateTotalLevels;
    }
    public void ResearchTech(Technology tech)
    {
        // Read before Research so the price charged is that of the current step, even if
        // researching changes the researched count.
        double cost = NextTechnologyUnlockCost;
        tech.Research();
        Singleton<CurrencyManager>.Instance.Data.Decrement(cost);
        techWindow.EvaluateButton();
    }


    public String GetTechnologyStatString(TechnologyType stat)
    {
        // The text key is the configured prefix followed by the stat's integer value.
        return Language.Get(Config.TechnologyStatPrefix + (int)stat).ToNewColoredString();
    }

    private void CalculateTotalLevels()
    {
        _totalTechLevels = 0;
        for (int i = 0; i < TechnologyList.Count; i++)
        {
            // Current levels are truncated to int before summing.
            _totalTechLevels += (int)TechnologyList[i].CurrentTechnologyLevel;
        }
    }
}
