/// <summary>
/// Settings save block. The array lengths fix how many flags exist, so a resize changes the save
/// layout.
/// </summary>
[System.Serializable]
public class GameSettingsSaveData
{
    public GameSettingsSaveData()
    {
        notifsInited = false;
        // Six notification flags, all 0 (enabled) by default.
        DisabledNotifs = new int[6];
        // All three popups start at 1.
        notifPopups = new int[] { 1, 1, 1 };
        RatingDone = false;
        RatingShown = false;
        // One flag per follow target listed below, all starting at 0.
        followDone = new int[4];
    }

    public bool notifsInited;
    /// <summary>
    /// 0 is false and 1 is true
    /// </summary>
    public int[] DisabledNotifs;
    /// <summary>
    /// Comeback popup, teaser popup, pending popup
    /// </summary>
    public int[] notifPopups;
    public bool RatingDone;
    public bool RatingShown;
    //Facebook, Instagram, YouTube, Discord
    public int[] followDone;
}
