/*
 * Enemy progress save: level starts at 1 and maxLvl at 0, with bossPartIds empty and bossSkeleId
 * and LastDBossHP at zero.
 */
using System.Collections.Generic;

[System.Serializable]
public class EnemyShipSaveData
{
    public EnemyShipSaveData()
    {
        this.lvl = 1;
        this.maxLvl = 0;
        this.avoidingBoss = false;
        this.bossPartIds = new List<int>();
        this.LastDBossHP = 0;
        this.bossSkeleId = 0;
    }

    public int lvl;
    public int maxLvl;
    public bool avoidingBoss;
    public List<int> bossPartIds;
    public int bossSkeleId;
    public double LastDBossHP;
}
