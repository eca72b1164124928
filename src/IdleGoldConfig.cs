/*
 * Idle gold settings: ad multiplier, modifier, offline hour limits and a reward curve.
 * UpdateValues refreshes only IdleGoldModifier, from the idleGoldMul key.
 */
using SimpleJSON;
using Sirenix.OdinInspector;
using UnityEngine;

public class IdleGoldConfig : ScriptableObject {
    public float AdWatchedIdleGoldMultiplier;
    public float IdleGoldModifier;
    public float IdleGoldOfflineHoursMinLimit;
    public float IdleGoldOfflineHoursMaxLimit;
    public AnimationCurve goldAwardCurve;

    public void UpdateValues(JSONNode newData) {
        IdleGoldModifier = newData["idleGoldMul"].AsFloat;
    }
}
