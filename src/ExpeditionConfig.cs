/*
 * Asset of captains and expeditions. UpdateValues overwrites each expedition's time, gold and
 * crystal rewards from a server JSON array, matching array position to list position.
 */
using SimpleJSON;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

/// <summary>
/// Adds a Create menu entry under ScriptableObjects/ExpeditionConfig with the default file name
/// GameData.
/// </summary>
[CreateAssetMenu(fileName = "GameData", menuName = "ScriptableObjects/ExpeditionConfig", order = 2)]
public class ExpeditionConfig : ScriptableObject
{
	public List<CaptainData> Captains;
	public List<ExpeditionData> Expeditions;

    public void UpdateValues(JSONNode newData) {
        // The loop runs over the server count, so Expeditions needs at least that many entries.
        // Any extra list entries keep their asset values.
        for (int i = 0; i < newData.Count; i++) {
            Expeditions[i].TimeRequired = newData[i]["time"].AsFloat;
            Expeditions[i].GoldRewardAmount = newData[i]["gold"].AsDouble;
            // The server key gems feeds CrystalRewardAmount.
            Expeditions[i].CrystalRewardAmount = newData[i]["gems"].AsDouble;
        }
    }
}

[System.Serializable]
public class CaptainData
{

    public string Name;
    public int Index;
    public string Description;
    public int UnlockDistance;
    public CaptainPerkType PerkType;
    public float PercentageAmount;

    public Sprite CaptainIcon;

}

[System.Serializable]
public class ExpeditionData
{

	public string Name;
    public int Index;
    public string Info;
	public string Completion;
    
    public int LootRating;
    public int MinEnemiesKilled;
    public int MaxEnemiesKilled;


    public float TimeRequired;
    
	public int UnlockResearchLevel;

	public double GoldRewardAmount;
	public double CrystalRewardAmount;

    public Sprite Background;
}
