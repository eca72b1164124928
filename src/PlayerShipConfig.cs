/*
 * Player ship asset holding damage and cost growth, critical and projectile settings, level-based
 * damage multipliers, fleet DPS multipliers, ship state sprites and portraits. The portrait
 * lookups turn a name, index or numeric string into a sprite or an index. When the requested
 * portrait is missing, they log it and fall back to the first portrait. UpdateValues overwrites
 * damage and cost values and the fleet DPS list from server JSON.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShipConfig : ScriptableObject
{
	#region Variables declaration

	#region PlayerShip
	public double BaseDamage;
	public double BaseCost;
	public float DamageIncrementCoefficient;
	public float UpgradeCostCoefficient;

	public float BaseCriticalRate;
	public float BaseCriticalDamageMultiplier;

	public float ProjectileSpeed;
	#endregion

	#region Nexus
	public float DamageMultiplierLevelInterval;
	public float DamageMultiplierCoefficient;
	public float CostMultiplier;

	public float PerLevelDamageMultiplier;
	public List<int> LevelsForMultiplier;
	public List<float> MultipliersOnLevels;

	public List<float> FleetDPSMultiplier;
	#endregion

	public Sprite[] ShipStates;
	public List<Sprite> PlayerPortraits;

	#endregion

	public Sprite GetPotraitByName(string name)
	{
		// Matches on sprite names. A miss gives -1, which selects PlayerPortraits[0].
		int i = PlayerPortraits.FindIndex(potrait => potrait.name == name);
		if (i == -1)
		{
			Debug.Log("Cound not find " + name + " potrait, reverting to default");
		}
		return i == -1 ? PlayerPortraits[0] : PlayerPortraits[i];
	}

    public Sprite GetPotraitByIndex(int index)
    {
        // Only an index at or beyond Count falls back to portrait 0.
        if (index >= PlayerPortraits.Count)
        {
            Debug.Log("Cound not find " + index + " potrait, reverting to default");
            return PlayerPortraits[0];
        }
        return PlayerPortraits[index];
    }
    /// <summary>
    /// A null or empty string gives portrait 0. Otherwise the string is parsed and passed to the
    /// int overload, so "3" gives portrait 3. Text that int.Parse rejects is caught and also gives
    /// portrait 0.
    /// </summary>
    public Sprite GetPotraitByIndex(string index)
    {
        if (string.IsNullOrEmpty(index))
        {
            return PlayerPortraits[0];
        }

        try {
            return GetPotraitByIndex(int.Parse(index));
        } catch (Exception) {
            Debug.Log("Cound not find " + index + " potrait, reverting to default");
            return PlayerPortraits[0];
        }
    }

    /// <summary>
    /// Returns 0 for an unknown name, so the result indexes a portrait whenever the list is
    /// non-empty.
    /// </summary>
    public int GetPotraitIndex(string name) {
        int i = PlayerPortraits.FindIndex(potrait => potrait.name == name);
        if (i == -1) {
            Debug.Log("Cound not find " + name + " potrait, reverting to default");
        }
        return i == -1 ? 0 : i;
    }

    public void UpdateValues(JSONNode newData) {
        BaseDamage = newData["dmg"].AsDouble;
        BaseCost = newData["cost"].AsDouble;
        DamageIncrementCoefficient = newData["dmgCoeff"].AsFloat;
        UpgradeCostCoefficient = newData["costCoeff"].AsFloat;

        var fleetDPS = newData["fleetDPSMultiplier"].AsArray;
        // Writes by position into the existing list, so the server array must not be longer than
        // FleetDPSMultiplier. A shorter array leaves later entries unchanged.
        for (int i = 0; i < fleetDPS.Count; i++) {
            FleetDPSMultiplier[i] = fleetDPS[i].AsFloat;
        }

    }
}
