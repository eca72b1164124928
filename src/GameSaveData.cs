using System;

/// <summary>
/// Core economy and timer save. Times are stored as DateTime strings; the game writes them in the
/// sortable ("s") form, which parses the same under every culture.
/// </summary>
[Serializable]
public class GameSaveData
{
    public double Gold;
    public double UncollectedGold;
    public double Crystals;
    public double Credits;

    public double totalTime;
    public int DBosses;
    public bool gotIdleGold;

    /// <summary>
    /// Parsed with DateTime.TryParse in SaveManager.SaveCompare, so it must stay in a
    /// DateTime-parsable format.
    /// </summary>
    public string LastSaveTime;
    public string LastDBossTime;
    public string LastPrem_QTETime;
    public string LastOfferTime;
    public string LastInterstetial;
    public string LastFreeGift;
    public int giftIndex;

    public TargetStore TrgtStore;
    public int LoginCount;
    public bool nameEntered;
    public bool adsRemoved;
    public bool comicDone;

    public GameSaveData()
    {
        Gold = 0;
        UncollectedGold = 0;
        Crystals = 0;
        Credits = 0;
        totalTime = 0;
        DBosses = 0;
        gotIdleGold = false;
        // A new save is stamped with the device's current time. The other timers use MinValue,
        // which means they have never fired.
        LastSaveTime = DateTime.Now.ToString("s");
        LastDBossTime = DateTime.MinValue.ToString();
        LastPrem_QTETime = DateTime.MinValue.ToString();
        LastOfferTime = DateTime.MinValue.ToString();
        LastInterstetial = DateTime.MinValue.ToString();
        LastFreeGift = DateTime.MinValue.ToString();
        // TargetStore starts at None and is set on each save.
        TrgtStore = TargetStore.None;
        LoginCount = 0;
        adsRemoved = false;
        comicDone = false;
        giftIndex = 0;
    }
}
