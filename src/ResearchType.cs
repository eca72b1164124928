/// <summary>
/// Named research levels compared with ResearchHandler.ResearchLevel.
/// </summary>
public static class ResearchType
{
    /// <summary>
    /// The first timeline, before any research; its stage-20 mini boss is the cinematic one.
    /// </summary>
    public const int Radial = 0;
}
