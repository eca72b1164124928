/// <summary>
/// Save record for each technology stat, locked and at level 0 by default.
/// </summary>
[System.Serializable]
public class TechnologySaveData
{
    public TechnologyType Stat;
    public bool Unlocked;
    public int curLvl;

    public TechnologySaveData()
    {
        Unlocked = false;
        curLvl = 0;
    }
}
