/*
 * Serializable pair of a reward type and an obscured gold amount.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class RewardInfo
{
	public RewardType Type;
	public ObscuredDouble GoldGained;
}
