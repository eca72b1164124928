/*
 * Moments that can trigger galaxy dialogue, from SectorStart 0 to OnClose 4.
 */
using System;
using UnityEngine;

[Serializable]
public enum GalaxyDialogueTrigger
{
    SectorStart,
    AfterBoss,
    MegaBossVictory,
    MegaBossDefeat,
    OnClose
}
