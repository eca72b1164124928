/*
 * Purchase kinds run from Shard 0 through Drone 7; None is -1 and Total is 8.
 */
using System;

[Serializable]
public enum IAPType
{
    None = -1,
    Shard,
    Set,
    Bundle,
    Pile,
    Cache,
    Trove,
    NoAds,
    Drone,
    Total
}
