using System;

/// <summary>
/// The reward for the ranks minRank to maxRank of the event leaderboard.
/// </summary>
[Serializable]
public class EventReward
{
	public int minRank;
	public int maxRank;
	public Reward reward;
}
