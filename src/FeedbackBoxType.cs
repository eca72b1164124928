/// <summary>
/// Four feedback box kinds, RetreatInitiation 0 through ShieldDown 3, with no None or Total member.
/// </summary>
public enum FeedbackBoxType
{
    RetreatInitiation,
    RetreatSuccess,
    ShieldCritical,
    ShieldDown
}
