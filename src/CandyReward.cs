using System;

/// <summary>
/// Event candies given for killing an enemy of Type.
/// </summary>
[Serializable]
public class CandyReward
{
	public EnemyType Type;
	public int Reward;
}
