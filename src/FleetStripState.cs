/*
 * States of a fleet strip, Hidden 0 through Maxed 10; None is -1 and Total, at 11, counts them.
 */
using System;
using UnityEngine;

[Serializable]
public enum FleetStripState
{
    None = -1,
    Hidden,
    Locked,
    Unlockable,
    Unlocked,
    CanLevelUp,
    Perk,
    CanUpgrade,
    ToBePromoted,
    CanPromote,
    Deactivated,
    Maxed,
    Total
}
