/// <summary>
/// Save record for a shop item: its type and a level starting at 0.
/// </summary>
[System.Serializable]
public class ShopSaveData
{
    public ShopItemType Type;
    public int lvl;

    public ShopSaveData()
    {
        lvl = 0;
    }
}
