/*
 * QTE tuning asset holding minimum distances, chances, spawn timing, ad payout multipliers,
 * cooldown, discount and crystal costs. It also holds per-type chance and distance lists for
 * premium and ad QTEs. It contains only data, with defaults for the discount, costs and ability
 * time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class QTEConfig : ScriptableObject {
    #region Premium QTE
    public int QTEPremiumMinimumDistance;
    public int QTEAdMinimumDistance;

    public float QTESpawnRate;

    public float QTEPremiumChance;
    public float QTEAdChance;

    public float QTESpawnInterval;

    public float QTEMinimumSpawnTime;
    public float QTEGoldPayoutWithADMultiplier;
    public int QTEPremiumPayoutWithADMultiplier;
    public float QTETapGoldPayoutMultiplier;

    public float QTEPremiumCooldown;
    public float QTEPremiumDiscount = 0.5f;
    public int QTEAbilityUseCost = 75;
    public int AdQTECrystalExchangeCost = 50;
    #endregion

    #region QTE
    public int defaultQTEAbiltyTime = 8;
    /// <summary>
    /// Each entry pairs one QTE type with its own chance and minimum distance, alongside the
    /// general values above.
    /// </summary>
    public List<PremiumQTEData> PremiumQTE = new List<PremiumQTEData>();
    public List<AdQTEData> AdQTE = new List<AdQTEData>();
    #endregion
}

[System.Serializable]
public class PremiumQTEData {
    public PremiumQTEType Type;
    public float Chance;
    public int MinimumDistance;
}

[System.Serializable]
public class AdQTEData {
    public AdQTEType Type;
    public float Chance;
    public int MinimumDistance;
}

[System.Serializable]
public class FreeQTEData {
    public float Chance;
    public int MinimumDistance;
}
