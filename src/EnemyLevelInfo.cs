/*
 * Maps the linear level number onto areas, galaxies and sectors. Each area spans AreaSize levels
 * and ends on a boss level. Galaxies are consecutive runs of areas, sized by the configured
 * Galaxies list, and Init caches how many there are. ProcessLevels recomputes the galaxy fields
 * and notifies EnemyShipManager when the galaxy number rises. IncrementLevel adds extra levels per
 * area based on AreaSizeReduction.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class EnemyLevelInfo : LevelInfo
{
    public int totalGalaxies { get; private set; }
    public int BossesDestroyedThisGalaxy;
    int NumberOfEnemiesSkipped = 0;

    public int GalaxyLevel;

    public int NextGalaxyLevel;
    public int AreaSize;

    public int SectorLevel
    {
        get
        {
            return ((GalaxyLevel - 1) % Singleton<GameManager>.Instance.MaxSectors) + 1;
        }
    }  
    public int AreaLevel
    {
        get
        {
            // Zero-based area index; with AreaSize 10, levels 1-10 give 0 and level 11 gives 1.
            return ((CurrentLevel - 1) / AreaSize);
        }
    }

    public float GalaxyPercentCompleted
    {
        get
        {
            int earlierLevelCount = 0;
            // Returns the share of the current galaxy's areas already passed; with galaxy sizes 3
            // and 4 and AreaLevel 4, the result is (4 - 3) / 4 = 0.25, and past the last galaxy it
            // returns 1.
            for (int i = 0; i < totalGalaxies; i++)
            {
                if ((AreaLevel + 1) <= earlierLevelCount + Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels)
                {
                    return ((float)AreaLevel - earlierLevelCount) / ((float)Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels);
                }
                earlierLevelCount += Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels;
            }
            return 1;
        }
    }

    public int levelsCompletedForCurrentArea
    {
        get
        {
            // The ratio is exactly 1 only on an area's last level, which returns -1; with AreaSize
            // 10, level 10 gives -1 and level 13 gives 2.
            if ((float)(CurrentLevel - AreaLevel * AreaSize) / AreaSize == 1)
            {
                return -1;
            }
            else
            {
                return (CurrentLevel - 1) % AreaSize;
            }
        }
    }

    public bool IsBoss
    {
        get
        {
            return CurrentLevel % AreaSize == 0;
        }
    }

    public bool CheckIfBoss(int lvl)
    {
        return lvl % AreaSize == 0;
        
    }

    public bool IsMegaBoss
    {
        get
        {
            return IsBoss && GalaxyLevel < NextGalaxyLevel;
        }
    }

    public void Init()
    {
        totalGalaxies = Singleton<EnemyShipManager>.Instance.Config.Galaxies.Count;
        SetLevel(1);
    }

    public override void ProcessLevels()
    {
        var newGalaxyValue = GetGalaxyLevel(AreaLevel);
        bool ChangedGalaxy = false;
        // Only a rise in galaxy number counts as a change, and the manager is notified after the
        // fields below are updated.
        if(newGalaxyValue > GalaxyLevel)
        {
            ChangedGalaxy = true;
        }
        GalaxyLevel = newGalaxyValue;
        if (GalaxyLevel <= totalGalaxies)
        {
            NextGalaxyLevel = GetGalaxyLevel(AreaLevel + 1);
        }
        else
        {
            NextGalaxyLevel = GalaxyLevel;
        }

        BossesDestroyedThisGalaxy = GetBossIndex(AreaLevel);
        if (ChangedGalaxy)
        {
            Singleton<EnemyShipManager>.Instance.GalaxyLevelChanged();
        }

    }


    public override void IncrementLevel(int levelsToIncrement = 1)
    {
        // Tops up the increment by the part of AreaSizeReduction not yet skipped in this area;
        // with a reduction of 3 and none skipped, an increment of 1 becomes 4, and later ones stay
        // 1 until a boss resets the count.
        if ((Singleton<GameManager>.Instance.Variables.AreaSizeReduction.Value > NumberOfEnemiesSkipped))
        {
            while (NumberOfEnemiesSkipped < Singleton<GameManager>.Instance.Variables.AreaSizeReduction.Value)
            {
                levelsToIncrement++;
                NumberOfEnemiesSkipped++;
            }
        }

        base.IncrementLevel(levelsToIncrement);

        if (IsBoss)
        {
            NumberOfEnemiesSkipped = 0;
        }

    }


    /// <summary>
    /// One-based galaxy holding the area; with sizes 3 and 4, areas 0-2 give 1, areas 3-6 give 2,
    /// and later areas give 3.
    /// </summary>
    public int GetGalaxyLevel(int areaLevel)
    {
        int tallyLevels = 0;
        for (int i = 0; i < totalGalaxies; i++)
        {
            tallyLevels += Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels;
            if ((areaLevel + 1) <= tallyLevels)
            {
                return i + 1;
            }
        }

        return totalGalaxies + 1;
    }

    /// <summary>
    /// Zero-based position of the area within its galaxy; with sizes 3 and 4, area 4 gives 1, and
    /// past the last galaxy it returns 1.
    /// </summary>
    public int GetBossIndex(int areaLevel)
    {
        int tallyLevels = 0;
        for (int i = 0; i < totalGalaxies; i++)
        {
            if ((areaLevel + 1) <= tallyLevels + Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels)
            {
                return areaLevel - tallyLevels;
             }

            tallyLevels += Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels;
        }

        return 1;
    }
}
