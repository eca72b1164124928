/*
 * Enemy classes run from Normal 0 through DailyBoss 4; None is -1 and Total is 5.
 */
using System;

[Serializable]
public enum EnemyType
{
    None = -1,
    Normal,
    GoldenEnemy,
    MiniBoss,
    MegaBoss,
    DailyBoss,
    Total
}
