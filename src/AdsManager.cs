/*
 * Shows rewarded video ads through the IronSource SDK and pays out when the SDK reports a reward.
 * Start initializes the SDK and subscribes handlers to its rewarded video events. ShowRewardedAd
 * shows a tint panel, asks the SDK to play the placement and keeps the caller's success callback.
 * When the rewarded event arrives, AdWatched counts the ad, runs that callback and
 * AdShownSuccessEvent, and fires an AdWatched cloud script on PlayFab. The adTintShown flag ties
 * the handlers together so the tint is hidden once per show.
 */
using UnityEngine;
using System;
using PlayFab;
using PlayFab.ClientModels;

public class AdsManager : Singleton<AdsManager>
{
    private int _maxAdsPerSession = 10;
    public int MaxAdsPerSession
    {
        get
        {
            return this._maxAdsPerSession;
        }
        set
        {
            this._maxAdsPerSession = value;
        }
    }

    public delegate void AdShownSuccess();

    public AdShownSuccess AdShownSuccessEvent;

    /// <summary>
    /// Holds the callback from the most recent ShowRewardedAd call; a later call replaces it.
    /// </summary>
    private System.Action adSuccessCallback;

    private int adsShownThisSession;

    private bool adAvailable;
    private bool adTintShown;

    // Start is called before the first frame update
    void Start()
    {
        Application.RequestAdvertisingIdentifierAsync(
            (string advertisingId, bool trackingEnabled, string error) =>
            {
                Debug.Log("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
            }
        );

        string advertiserId = IronSource.Agent.getAdvertiserId();

        IronSource.Agent.validateIntegration();
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    public void Init()
    {
        // Resets the per-session count that AdWatched increments.
        adsShownThisSession = 0;

        Debug.Log("Initializing Ads");
    }

    void RewardedInterstetialAdRewardedEvent()
    {
        Debug.Log("This a an interstrtial msg");
    }

    /// <summary>
    /// Asks the SDK each time rather than reading adAvailable, which the availability handler only
    /// records.
    /// </summary>
    public bool isAdReady
    {
        get
        {
            return IronSource.Agent.isRewardedVideoAvailable();
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        // Forwards Unity's pause and resume to the SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }

    public void ShowRewardedAd(Action successCallback, string placement)
    {
        // The tint is shown before the ad and hidden by the rewarded or show-failed handler, or by
        // the closed handler when neither came before it.
        Singleton<UIManager>.Instance.AdTintPanel.Show();
        adTintShown = true;
        IronSource.Agent.showRewardedVideo(placement);
        adSuccessCallback = successCallback;
    }

    private void AdWatched()
    {
        adsShownThisSession++;

        // The success callback runs before the AdShownSuccessEvent subscribers and before the
        // cloud script is sent; the cloud result and error handlers only log.
        if (adSuccessCallback != null)
        {
            adSuccessCallback();
        }

        if (AdShownSuccessEvent != null)
        {
            AdShownSuccessEvent();
        }

        // Cloud event trigger
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "AdWatched",
            GeneratePlayStreamEvent = true,
        };
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            Debug.Log("Watched ad success");
        }, error =>
        {
            Debug.Log("Watched ad error");
        });
    }

    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("Ad opened");
    }

    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("Ad closed");
        // The flag check keeps a close that follows a reward or failure, which already hid the
        // tint and cleared the flag, from hiding it again.
        if (adTintShown)
        {
            adTintShown = false;
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        }
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        adAvailable = available;
        Debug.Log("Ad availablility changed to :" + adAvailable);
    }

    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("Ad started");
    }

    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("Ad ended");
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("Ad Rewarded");
        adTintShown = false;
        // Only the rewarded path passes true to Hide; the closed and failed paths pass false.
        Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
        AdWatched();
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("Ad failed");
        adTintShown = false;
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
    }
}
