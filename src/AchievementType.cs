/*
 * Lists achievement kinds with None at -1. Total and its alias COUNT both equal 15, the count of
 * BossKiller through DataCollector, and the four members declared after Total take 16 to 19.
 */
using System;

[Serializable]
public enum AchievementType
{
    None = -1,

    BossKiller,
    GoldCollector,
    LightYearTraveller,
    ModuleAdder,
    EnemyKiller,
    Tapper,
    QTETapper,
    AlliedShipUnlocker,
    AlliedShipUpgradeUnlocker,
    GoldCarrierSlayer,
    DailyBossSlayer,
    CriticalHitDealer,
    Researcher,
    TechnologyOwner,
    DataCollector,

    Total,
    COUNT = Total,
    LoyalAdViewer,
    ClickUntilOvercharge, PrestigeTimes, FireMissileSalvoTimes
}
