/*
 * Classes an ability use: None is -1, then Normal 0, Premium 1 and Sasta 2.
 */
using System;

[Serializable]
public enum AbilityUsageType
{
    None = -1,
    Normal,
    Premium,
    Sasta
}
