using System;

/// <summary>
/// The player's event record from the server; -1 means not registered / below every tier.
/// </summary>
[Serializable]
public class EventUserData
{
	public int LeaderboardVersion = -1;
	public int Rank;
	public int Tier = -1;
}
