using System;

/// <summary>
/// One reward of a free gift or an event tier; val is scaled by enemy gold for Gold.
/// </summary>
[Serializable]
public class Reward
{
	public RewardType Type;
	public int val;
}
