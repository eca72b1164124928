/// <summary>
/// Fleet ship promotion levels compared with FleetShipLevelInfo.PromotionLevel.
/// </summary>
public static class FleetPromotionLevel
{
    /// <summary>
    /// Not promoted.
    /// </summary>
    public const int Default = 0;
}
