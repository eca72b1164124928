/*
 * ScriptableObject holding ability tuning data. UpdateValues overwrites unlock level, base cost,
 * cost coefficient and cooldown for six abilities from a server JSON array. Each ability reads the
 * array entry at its fixed position.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using SimpleJSON;

public class AbilityConfig : ScriptableObject
{
    public LaserData laser;
    public SalvoData salvo;
    public BuffData buff;
    public DebuffData debuff;
    public DoubleAtkData doubleAttack;
    public SpiritBombData spiritBomb;

    /// <summary>
    /// GoldenEnemy and AutoTapper have no array position, so UpdateValues never changes them.
    /// </summary>
    public AbilityData GoldenEnemy;
    public AbilityData AutoTapper;

    public void UpdateValues(JSONNode newData) {
        UpdateAbility(laser, 0, newData);
        UpdateAbility(salvo, 1, newData);
        UpdateAbility(buff, 2, newData);
        UpdateAbility(debuff, 3, newData);
        UpdateAbility(doubleAttack, 4, newData);
        UpdateAbility(spiritBomb, 5, newData);
    }

    /// <summary>
    /// Reads four keys from entry index of newData and writes them straight into the passed ability
    /// object.
    /// </summary>
    void UpdateAbility(AbilityData ability, int index, JSONNode newData) {
        ability.unlockLevel = newData[index]["unlockLvl"].AsInt;
        ability.BaseCost = newData[index]["cost"].AsDouble;
        ability.UpgradeCostCoefficient = newData[index]["costCoeff"].AsInt;
        ability.CooldownTime = newData[index]["cd"].AsFloat;
    }
}
