// Stand-in for IronSource's ads agent (IronSource.Agent): once initialised a rewarded video is always available, and showing one completes on the next frame as after a full view.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    bool initialized;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        EngineHooks.Reset += () =>
        {
            Agent.initialized = false;
            IronSourceEvents.Clear();
        };
    }

    public string getAdvertiserId()
    {
        return string.Empty;
    }

    public void validateIntegration()
    {
        Debug.Log("IronSource: integration validated");
    }

    public void init(string appKey)
    {
        initialized = true;
        ServiceLoop.Later(() => IronSourceEvents.AvailabilityChanged(true));
    }

    /// <summary>
    /// Any call to init makes a video available in this stub; in IronSource, availability depends
    /// on an ad having loaded.
    /// </summary>
    public bool isRewardedVideoAvailable()
    {
        return initialized;
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    /// <summary>
    /// No ad plays: on the next frame the opened, started, ended, rewarded and closed events fire
    /// in that order, or show-failed fires if init has not run.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        bool available = initialized;
        ServiceLoop.Later(() => IronSourceEvents.Shown(available));
    }
}

public class IronSourcePlacement
{
}

public class IronSourceError
{
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;

    internal static void AvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    internal static void Shown(bool available)
    {
        if (!available)
        {
            onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError());
            return;
        }
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void Clear()
    {
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
    }
}
