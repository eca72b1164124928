/// <summary>
/// Player ship save record; the level starts at 1.
/// </summary>
[System.Serializable]
public class PlayerShipSaveData
{
    public PlayerShipSaveData()
    {
        this.lvl = 1;
    }

    public int lvl;
}
