/// <summary>
/// Research (timeline) levels compared with ResearchHandler.ResearchLevel.
/// </summary>
public static class ResearchLevel
{
    /// <summary>
    /// No research performed yet.
    /// </summary>
    public const int None = 0;
}
