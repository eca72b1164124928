/// <summary>
/// Save record for one achievement; the int argument is cast directly to AchievementType, and
/// progress starts at zero.
/// </summary>
[System.Serializable]
public class AchievementSaveData
{
    public AchievementType Type;
    public int lvl;
    public double Progress;
    public bool done;

    public AchievementSaveData(int type)
    {
        Type = (AchievementType)type;
        lvl = 0;
        Progress = 0;
        done = false;
    }
}
