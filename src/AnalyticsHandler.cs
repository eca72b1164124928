/*
 * Sends design events to GameAnalytics and holds them in a queue until Load has set the player's
 * custom id. Init sets the game key, secret and build number. Load marks analytics ready and
 * flushes the queue. RaiseAnalyticsEvent either queues or sends an event, and can also mirror it
 * to PlayFab as a player event.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using System;
using System.Security.Cryptography;

#pragma warning disable 0618
using UnityEngine;
#pragma warning restore 0618

public class AnalyticsHandler : Singleton<AnalyticsHandler>
{
    public AnalyticsConfig config;

    private bool IsAnalyticsInitialized;
    public Dictionary<string, float?> QueuedEvents = new Dictionary<string, float?>();

    #region Initialization

    public void Init()
    {
        AnalticsData test = config.Analytics.Find(item => item.Store == TargetStore.Test);
        AnalticsData topPlay = config.Analytics.Find(item => item.Store == TargetStore.GooglePlay);
        // The GooglePlay entry's key and secret go into platform slot 1 of the GameAnalytics
        // settings; Find gives null when no entry matches.
        GameAnalyticsSDK.GameAnalytics.SettingsGA.UpdateGameKey(1, topPlay.Key);
        GameAnalyticsSDK.GameAnalytics.SettingsGA.UpdateSecretKey(1, topPlay.Secret);
        GameAnalyticsSDK.GameAnalytics.SetBuildNumberAllPlatforms(Application.version);
    }

    public void Load()
    {
        try
        {
            GameAnalyticsSDK.GameAnalytics.SetCustomId(Singleton<LoginHandler>.Instance.PlayFabID);
            // The flag is set before flushing, so the queued events are sent by
            // RaiseAnalyticsEvent rather than queued again.
            IsAnalyticsInitialized = true;
            DeployQueuedEvents();
            Debug.Log("GameAnalytics Loaded");
        }
        catch (Exception e)
        {
            Debug.LogError("Could not initialze Game Analytics ");
            Debug.LogError("Error " + e.Message);
            WriteToPlayFab("GameAnalyticsError", null);
        }
    }

    #endregion

    #region Event Logging

    public void RaiseAnalyticsEvent(string eventName, float? eventValue = null, bool writeToPlayFab = false)
    {
        // In a simulated run events are dropped, not queued.
        if (Singleton<SimulationManager>.Instance.IsSimulated) return;
        if (!IsAnalyticsInitialized)
        {
            // The queue keeps one value per event name: a repeated name before initialization is
            // dropped and the first value wins. Queued events also lose writeToPlayFab, since
            // DeployQueuedEvents resends them without it.
            if (!QueuedEvents.ContainsKey(eventName))
            {
                QueuedEvents.Add(eventName, eventValue);
            }
            return;
        }
        if (eventValue.HasValue)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, eventValue.Value);
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
        }
        if (writeToPlayFab)
        {
            WriteToPlayFab(eventName, eventValue);
        }
    }

    private void DeployQueuedEvents()
    {
        foreach (KeyValuePair<string, float?> pair in QueuedEvents)
        {
            RaiseAnalyticsEvent(pair.Key, pair.Value);
        }
        // The queue is cleared after the loop because a Dictionary cannot be changed while it is
        // being enumerated.
        QueuedEvents.Clear();
    }

    #endregion

    #region PlayFab Write Event
    public void WriteToPlayFab(string eventName, float? eventValue)
    {
        if (!PlayFab.PlayFabClientAPI.IsClientLoggedIn()) return;
        // PlayFab event names get ':' replaced by '_', so "UIEvent:MoreGames" is written as
        // "UIEvent_MoreGames".
        string filteredString = eventName.Replace(':', '_');
        WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest();
        request.EventName = filteredString;
        request.Body = new Dictionary<string, object>();
        // A missing value is sent as an empty string under "Data".
        request.Body.Add("Data", eventValue.HasValue ? eventValue.ToString() : string.Empty);
        PlayFab.PlayFabClientAPI.WritePlayerEvent(request, WriteSuccess, WriteFailed);
    }

    private void WriteSuccess(WriteEventResponse result)
    {
    }

    private void WriteFailed(PlayFab.PlayFabError error)
    {
    }

    #endregion
}
