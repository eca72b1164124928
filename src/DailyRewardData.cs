/*
 * Serializable pair of a reward type and its obscured numeric amount.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class DailyRewardData
{
	public RewardType reward;
	public ObscuredDouble val;
}
