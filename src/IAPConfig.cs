/*
 * In-app purchase asset holding products and offer timing settings. Each product has a type,
 * product ID, store product type and reward. UpdateValues replaces rewards by position from a
 * server payouts array, so payouts must not outnumber IAP entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine.Purchasing;
using SimpleJSON;

public class IAPConfig : ScriptableObject {
    public List<IAPData> IAP;

    public int offerMinDistance;
    public int offerForHours;
    public int offerAfterDays;

    /// <summary>
    /// Seeds eight consumable placeholders with zero reward, one per IAPType value 0 to 7 in order.
    /// </summary>
    public IAPConfig() {
        IAP = new List<IAPData>();

        for (int i = 0; i < 8; i++) {
            IAPData data = new IAPData();
            data.ProductID = "Placeholder";
            data.Reward = 0;
            data.Type = (IAPType)i;
            data.productType = ProductType.Consumable;
            IAP.Add(data);
        }
    }

    public void UpdateValues(JSONNode newData) {
        var payouts = newData["payouts"].AsArray;

        for (int i = 0; i < payouts.Count; i++) {
            IAP[i].Reward = payouts[i].AsInt;
        }
    }
}

[System.Serializable]
public class IAPData {
    public string Name;
    public string Description;
    public IAPType Type;
    public string ProductID;

    [Space  (6)]
    public ProductType productType;
    public int Reward;
}
