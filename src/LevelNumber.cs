/// <summary>
/// Named enemy levels (distances) compared with EnemyShipManager.LevelData.CurrentLevel.
/// </summary>
public static class LevelNumber
{
    public const int Stage_20 = 20;
}
