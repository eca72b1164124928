using System;
using System.Collections.Generic;

/// <summary>
/// The event's dates, candy rewards per enemy, distance gates and leaderboard tier rewards.
/// </summary>
[Serializable]
public class EventData
{
	public EventDates Dates = new EventDates();
	public List<CandyReward> EnemyRewards = new List<CandyReward>();
	public int EventParticipationDistance;
	public int LeaderboardActivationDistance;
	public int ParticipationReward;
	public List<EventReward> TierRewards = new List<EventReward>();
}
