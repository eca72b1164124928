/*
 * None is 0 here rather than -1, so DailyBoss through FreeGift are 1 to 5 and Total is 6.
 */
using System;

[Serializable]
public enum CustomNotificationTypes
{
    None =0,
    DailyBoss,
    NextFleetShipUnlock,
    Expedetions,
    IdleGold,
    FreeGift,

    Total
}
