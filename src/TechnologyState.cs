/// <summary>
/// State of a technology, from None (0) through Locked, Unlocked and Researched to Max.
/// </summary>
public enum TechnologyState
{
	None,
	Locked,
	Unlocked,
	Researched,
	Max
}
