/*
 * ScriptableObject with no fields and an empty constructor.
 */
using SimpleJSON;
using UnityEngine;

public class DailyRewardsConfig : ScriptableObject
{
    public DailyRewardsConfig()
    {

    }
}
