/*
 * Asset storing an analytics key and secret per target store.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsConfig : ScriptableObject
{
    public List<AnalticsData> Analytics;

    /// <summary>
    /// Seeds six entries in order, one per TargetStore value 0 to 5, so at creation each list index
    /// equals its enum value.
    /// </summary>
    public AnalyticsConfig() {
        Analytics = new List<AnalticsData>();
        for (int i = 0; i < 6; i++) {
            AnalticsData Store = new AnalticsData();
            Store.Store = (TargetStore)i;
            Analytics.Add(Store);
        }
    }
}

[System.Serializable]
public class AnalticsData {
    public TargetStore Store;
    public string Key;
    public string Secret;
}
