/*
 * Wraps the Evmevan APCP agent for interstitials, the more-games screen and deep link data.
 * ShowInterstetial spaces interstitials by minInterstetialInterval seconds of server time, using
 * the time that ShowInterstetialAd stores in the save data. ShowAnnouncement skips that wait but
 * still records its time.
 */
using System;
#pragma warning disable 0618
using UnityEngine;
#pragma warning restore 0618

public class EvmeVanManager : Singleton<EvmeVanManager>
{
    private bool _initDone;

    [SerializeField]
    private float minInterstetialInterval = 600;

    public void Init()
    {
        // The agent instance is created before initClient is called on it; OnInit keeps the
        // reported success.
        Evmevan.APCP.APCPAgent.createInstanceIfNeeded();
        Evmevan.APCP.APCPAgent.Instance.initClient(OnInit);
    }

    public void ShowMoreGames()
    {
        Evmevan.APCP.APCPAgent.Instance.showMoreGame(MoreGamesCallback);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:MoreGames", null);
    }

    public void ShowInterstetial(string id = "default")
    {
        // The stored time is parsed in the current culture; ShowInterstetialAd writes it in the
        // sortable form, which every culture reads. A missing or unreadable value gives
        // DateTime.MinValue, no earlier interstitial.
        DateTime lastTime;
        DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastInterstetial, out lastTime);
        // Seconds still to wait. With the default 600 and a last show 300 seconds before the
        // current server time, timeWait is 300 and nothing is shown; 600 or more seconds later it
        // is zero or below and the ad plays.
        double timeWait = (lastTime.AddSeconds(minInterstetialInterval) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;
        if (timeWait <= 0f)
        {
            ShowInterstetialAd(id);
        }
    }

    public void ShowAnnouncement()
    {
        ShowInterstetialAd("announcement");
    }

    public string GetDeepLinkData()
    {
        return Evmevan.APCP.APCPAgent.Instance.getDeepLinkData();
    }

    public void DeleteDeepLinkData()
    {
        Evmevan.APCP.APCPAgent.Instance.removeDeepLinkData();
    }

    public void SetDeepLinkData()
    {
        Application.OpenURL("testapp://host/page1");
    }

    void OnInterstitialCallback()
    {
    }

    void MoreGamesCallback()
    {
    }

    void OnInit(bool success)
    {
        _initDone = success;
    }

    private void ShowInterstetialAd(string id)
    {
        Evmevan.APCP.APCPAgent.Instance.showInterstitial(id, OnInterstitialCallback);
        // The time is recorded when the show is requested, not when the interstitial callback
        // reports back.
        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastInterstetial = Singleton<TimeManager>.Instance.ServerTime.ToString("s");
    }
}
