/*
 * Names the ability kinds; None is -1, so Laser through SpiritBomb are 0 to 5 and Total is 6.
 */
using System;

[Serializable]
public enum AbilityType
{
    None = -1,
    Laser,
    Salvo,
    Buff,
    Debuff,
    DoubleAttack,
    SpiritBomb,
    Total
}
