/*
 * Names captain perk kinds, ReduceExpeditionTime 0 and IncreaseRewardAmount 1, with Total 2
 * counting them.
 */
using System;

[Serializable]
public enum CaptainPerkType
{
    None = -1,
    ReduceExpeditionTime,
    IncreaseRewardAmount,

    Total
}
