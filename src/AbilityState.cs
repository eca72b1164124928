/*
 * Lists an ability's states: Locked through Cooldown are 0 to 3, and None comes last at 4.
 */
using System;

[Serializable]
public enum AbilityState
{
    Locked,
    Available,
    Effect,
    Cooldown,

    None
}
