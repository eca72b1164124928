/*
 * Feedback kinds run from BossKill 0 to ExpedetionComplete 7, with no None or Total member.
 */
using UnityEngine;

public enum FeedbackType
{
    BossKill,
    SuperLaser,
    GoldReward,
    SectorClear,
    DataReward,
    GoldBossKill,
    SectorLoading,
    ExpedetionComplete
}
