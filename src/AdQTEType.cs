/*
 * Lists the AdQTEType kinds, GoldOffer 0 through AutoTapper 8; Total, at 9, counts them.
 */
using System;

[Serializable]
public enum AdQTEType
{
    None = -1,
    GoldOffer,
    GemOffer,
    NuclearSalvo,
    OverDrive,
    DisruptorField,
    TwinDragon,
    GoldenNova,
    GoldenEnemy,
    AutoTapper,

    Total
}
