/*
 * Names boss abilities Cloak, BlackHole and EMP as 0 to 2; None is -1 and Total is 3.
 */
using System;

[Serializable]
public enum BossAbilityType
{
    None = -1,
    Cloak,
    BlackHole,
    EMP,
    Total
}
