/*
 * Sorts damage as Projectile 0 or Ability 1; None is -1 and Total is 2.
 */
using System;

[Serializable]
public enum DamageType
{
    None = -1,
    Projectile,

    Ability,
    Total
}
