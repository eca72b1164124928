/// <summary>
/// Stored as a number under "Quality"; Null (0) means no quality was chosen yet.
/// </summary>
public enum QualityMode
{
	Null,
	High,
	Medium,
	Low
}
