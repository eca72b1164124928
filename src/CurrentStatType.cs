/*
 * Names tracked stat kinds from ShipLevel 0 to DistanceReached 9; None is -1, so Total, at 10,
 * equals the count of real stats.
 */
using System;

[Serializable]
public enum CurrentStatType
{
    None = -1,
    ShipLevel,
    AlliedShipLevels,
    DamageMultiplier,
    GoldDropMulitplier,
    TimeSinceResearch,
    TapMultipler,
    DmgToBoss,
    TechMultiplier,
    GameTimeSinceResearch,
    DistanceReached,
    Total
}
