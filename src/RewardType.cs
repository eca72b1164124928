/*
 * Currency a Reward pays out: Gold is 0, Crystals 1, Credits 2.
 */
using System;

[Serializable]
public enum RewardType
{
	Gold,
	Crystals,
	Credits
}
