/*
 * Research settings: minimum galaxy level, advanced research crystal cost and data payout.
 * UpdateValues refreshes only the payout base and the coefficient.
 */
using SimpleJSON;
using UnityEngine;

public class ResearchConfig : ScriptableObject
{
	public int MinimumResearchGalaxyLevel;
	public int AdvancedResearchCrystalCost;

	public float BaseDataPayout;
	public float DataCoefficient;

    public void UpdateValues(JSONNode newData) {
        DataCoefficient = newData["dataCoeff"].AsFloat;
        BaseDataPayout = newData["dataPayout"].AsFloat;
    }
}
