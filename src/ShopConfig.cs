/*
 * Shop asset holding gold shipment settings, cooldown reset pricing, the free gift interval and
 * gift sets, and lists of consumable, boost and purchasable items. It also holds the no-ads and
 * restore entries. UpdateValues changes only GoldShipmentMultiplier.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class ShopConfig : ScriptableObject {
    public int GoldShipmentDistanceRequirement;
    public float GoldShipmentMultiplier;

    public float CooldownSecondsResetPerCrystal;
    public int MaximumCooldownResetCost;
    public int MinimumCooldownResetCost;

    /// <summary>
    /// Defaults to 600 seconds, which is ten minutes.
    /// </summary>
    public int freeGiftIntervalSeconds = 600;
    public List<FreeGiftSet> freeGifts;
    public List<ShopItemData> consumables;
    public List<ShopBoostItemData> boosts;
    public List<ShopItemData> purchaseables;

    public ShopBoostItemData noAds;
    public ShopItemData restoreSKU;

    public void UpdateValues(JSONNode newData) {
        GoldShipmentMultiplier = newData["goldShipmentMul"].AsFloat;
    }
}

[Serializable]
public class ShopItemData {
    public string ItemName;
    public string Description;
    public string LongDescription;
    public ShopItemType Type;
    public Sprite Icon;
    public GameObject uiEffect;
    public Vector2 uiEffectPosition;

    /// <summary>
    /// Cost is kept as text rather than as a number.
    /// </summary>
    public string Cost;

    public float reUseDelay;
}

/// <summary>
/// Boost items add a per-level cost to the shared item fields.
/// </summary>
[Serializable]
public class ShopBoostItemData : ShopItemData {
    public int costPerLevel;
}

[Serializable]
public class FreeGiftSet {
    public List<Reward> reward;
}
