/*
 * Enemy scaling asset. It holds base HP and coefficients, normal and boss multipliers, gold
 * values, thresholds for special enemies, area and boss timer settings, and references to skeleton
 * bundles, galaxies and daily rewards. UpdateValues overwrites the HP and gold scalars from server
 * JSON and merges the boss multiplier arrays into the existing ones.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class EnemyConfig : ScriptableObject
{
    public double BaseHP;
    public double BaseHPCoeff;

    public double NormalHPMultiplier;
    public double NormalGoldCoeff;

    [Tooltip("Reference Index to Bundle is Sector Number Multiplier. (eg:- Sector Number 1 to 5 is in index 0, Sector Number 6 to 10 is in Index 1)")]
    public double[] BossHPMultiplier;
    public double[] BossGoldMultiplier;

    public double baseGoldValue;

    public float BossScaleMultiplier;

    public int DailyBeastMinimumDistanceRequirement;
    public float DailyBeastHPMultiplier;

    public List<int> GuarenteedGoldenEnemySpawns;
    public int GoldenEnemyMinimumDistanceRequirement;


    public int AreaSize;
    public float BaseBossTimer;



    public List<SectorSkeletonBundle> skeletonBundleData;

    public SkeletonData dailyBoss;
    public SkeletonData goldenEnemy;
    public SkeletonData megaBoss;
    public List<NewGalaxyData> Galaxies;
    public List<DailyRewardData> dailyRewards;

    /// <summary>
    /// Defaults to 0.02, and UpdateValues does not change it.
    /// </summary>
    public float healthToGoldPercent = 0.02f;

    public void UpdateValues(JSONNode newData) {
        BaseHP = newData["hp"].AsDouble;
        BaseHPCoeff = newData["hpCoeff"].AsDouble;

        NormalHPMultiplier = newData["hpMul"].AsDouble;
        NormalGoldCoeff = newData["goldCoeff"].AsDouble;

        // Server values overwrite the existing array in place. A server array longer than the
        // asset array grows it; a shorter one leaves the tail unchanged.
        var bossHPMuls = newData["bossHPMul"].AsArray;
        // Example: with an asset length of 4 and 6 server values, the array becomes length 6 and
        // all six are written. With 2 server values, the length stays 4 and only indices 0 and 1
        // are replaced.
        System.Array.Resize(ref BossHPMultiplier, Mathf.Max(BossHPMultiplier.Length, bossHPMuls.Count));
        for (int i = 0; i < bossHPMuls.Count; i++) {
            BossHPMultiplier[i] = bossHPMuls[i].AsDouble;
        }

        // The gold array is resized on its own, so the HP and gold arrays can end up with
        // different lengths.
        var bossGoldMuls = newData["bossGoldMul"].AsArray;
        System.Array.Resize(ref BossGoldMultiplier, Mathf.Max(BossGoldMultiplier.Length, bossGoldMuls.Count));
        for (int i = 0; i < bossGoldMuls.Count; i++) {
            BossGoldMultiplier[i] = bossGoldMuls[i].AsDouble;
        }
    }
}

/// <summary>
/// One galaxy's level count plus its own list of per-boss scaling values, using the same field
/// names as EnemyConfig's scalars.
/// </summary>
[System.Serializable]
public class NewGalaxyData {
    public int Levels;
    public List<BossData> Bosses = new List<BossData>();
}
[System.Serializable]
public class BossData {
    public double BaseHP;
    public double BaseHPCoeff;

    public double NormalHPMultiplier;
    public double NormalGoldCoeff;

    public double BossHPMultiplier;
    public double BossGoldMultiplier;

    /// <summary>
    /// These defaults fill a newly created BossData; values saved in the asset replace them when it
    /// is loaded.
    /// </summary>
    public BossData() {
        BaseHP = 37;
        BaseHPCoeff = 1.536;

        NormalHPMultiplier = 0f;
        NormalGoldCoeff = 1.418;

        BossHPMultiplier = 8f;
        BossGoldMultiplier = 10f;
    }
}
