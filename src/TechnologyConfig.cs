/*
 * Asset holding technology tuning values, which UpdateValues overwrites from a JSON node. The
 * level multiplier, research costs and damage multipliers are copied index by index from the JSON
 * arrays. Each existing technology entry takes its amount, exponent, base cost and cost
 * coefficient from the matching "techs" element.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class TechnologyConfig : ScriptableObject
{
    public int CreditsExtractionCost;
    public float CreditsExtractionCostMultiplier;
    public float techLevelMultiplier;
    public List<TechnologyData> Technologies;
    public List<double> TechnologyResearchCosts;
    public List<float> TechnologyDamageMultiplier;
    public string TechnologyNamePrefix;
    public string TechnologyDescriptionPrefix;
    public string TechnologyStatPrefix;


    public void UpdateValues(JSONNode newData)
    {
        techLevelMultiplier = newData["levelMultiplier"].AsFloat;
        JSONArray costs = newData["researchCosts"].AsArray;
        // Writes into existing list slots, so each list must already hold at least as many entries
        // as its JSON array; extra list entries keep their old values.
        for (int i = 0; i < costs.Count; i++)
        {
            TechnologyResearchCosts[i] = costs[i].AsDouble;
        }

        JSONArray multipliers = newData["techDmgMultipliers"].AsArray;
        for (int i = 0; i < multipliers.Count; i++)
        {
            TechnologyDamageMultiplier[i] = multipliers[i].AsFloat;
        }

        JSONArray techs = newData["techs"].AsArray;
        // Loops over the configured technologies rather than the JSON array, so each entry reads
        // the "techs" element at its own index.
        for (int i = 0; i < Technologies.Count; i++)
        {
            Technologies[i].BaseAmount = techs[i]["amt"].AsFloat;
            Technologies[i].ExponentAmount = techs[i]["exponent"].AsFloat;
            Technologies[i].BaseCost = techs[i]["cost"].AsFloat;
            Technologies[i].CostCoefficient = techs[i]["costCoeff"].AsFloat;
        }
    }
}

[System.Serializable]
public class TechnologyData
{
    public string Name;
    public string Description;
    public Sprite icon;
    public TechnologyType Stat;
    public float BaseAmount;
    public float ExponentAmount;
    public int MaxTechnologyLevel;
    public int GalaxyUnlockLevel;
    public float BaseCost;
    public float CostCoefficient;
}
