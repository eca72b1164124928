/*
 * Runs a seasonal candy event through PlayFab: it decides from server time whether the event is
 * running, loads the player's saved event record, registers the player on the current leaderboard
 * through a cloud script, and awards candy for each enemy kill. Registration stores the
 * leaderboard version the server returns, and only a player whose stored version matches the
 * active one earns candy. Awards are sent to the server, shown at once as collectables, and the
 * candy total is then taken from the server's reply.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Beebyte.Obfuscator;

using PathologicalGames;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using Hellmade.Sound;
using PlayFab.Json;
using UnityEngine.SceneManagement;

public class EventManager : Singleton<EventManager>, ISaveable {

    public EventConfig config;
    public EventAssetManager assetManager;
    public EventUIManager uiHandler;
    public LeaderboardManager leaderboardManager;

    [SerializeField]
    private EventCollectableSpawner spawner;

    /// <summary>
    /// Hold the callbacks of the pending registration, so a second RegisterForEvent call before the
    /// first answers replaces them.
    /// </summary>
    System.Action registerationSuccessCallback;
    System.Action registerationFailureCallback;

    private const string StatName_Test = "HalloweenCandy";
    private const string StatName_Live = "HalloweenCandy_Live";

    public EventData HalloweenEventData = new EventData();

    public EventUserData UserData = new EventUserData();

    public bool IsEventActive {
        get {
            // Both bounds are strict, so the event is inactive at the exact start or end instant.
            return Singleton<TimeManager>.Instance.ServerTime.CompareTo(HalloweenEventData.Dates.StartDate) > 0 && Singleton<TimeManager>.Instance.ServerTime.CompareTo(HalloweenEventData.Dates.EndDate) < 0;
        }
    }

    public bool HasEventStarted {
        get {
            return Singleton<TimeManager>.Instance.ServerTime.CompareTo(HalloweenEventData.Dates.StartDate) > 0;
        }
    }

    public bool HasEventFinished {
        get {
            return Singleton<TimeManager>.Instance.ServerTime.CompareTo(HalloweenEventData.Dates.EndDate) > 0;
        }
    }

    public bool HasParticipated {
        get {
            // The version stays negative until a successful registration stores the one the server
            // returns.
            return UserData.LeaderboardVersion >= 0;
        }
    }

    public bool IsRegisteredForCurrentLeaderboard {
        get {
            return IsEventActive && leaderboardManager.ActiveLeaderboardVersion == UserData.LeaderboardVersion;
        }
    }

    public bool IsTimeToHideEvent {
        get {
            DateTime serverTime = Singleton<TimeManager>.Instance.ServerTime;
            // The event stays visible for seven days after its end date, e.g. an end on day 10
            // hides it from day 17 onward.
            return serverTime.CompareTo(HalloweenEventData.Dates.EndDate.AddDays(7)) > 0;
        }
    }

    public int participationDistance {
        get {
            return HalloweenEventData.EventParticipationDistance;
        }
    }

    public string StatName {
        get {
            return StatName_Live;
        }
    }

    public void Init () {
        // Kills drop candy while the player is on the running board.
        Singleton<EnemyShipManager>.Instance.EnemyTypeKilled += (enemy) => { if (IsRegisteredForCurrentLeaderboard) GiveCollectable(enemy); };
    }

    public void Save () {

    }

    public void Load () {
        // Assets and the leaderboard reset time are loaded only while the event runs; the UI loads
        // in every case.
        if(IsEventActive) {
            assetManager.Load();
            leaderboardManager.GetLeaderboardVersionResetTime(leaderboardManager.ShowCompletedOnLoad);
        }
        uiHandler.Load();
    }

    public void UpdateEventData(string newData, System.Action successCallback = null) {
        // Replaces the whole user data with the parsed record, so fields missing from the JSON
        // take their default values.
        UserData = JsonUtility.FromJson<EventUserData>(newData);
        leaderboardManager.GetLeaderboardVersionResetTime(successCallback);
    }

    public void GetPlayerEventData(Action successCallback = null) {
        GetUserDataRequest request = new GetUserDataRequest ();
        request.Keys = new List<string> ();
        request.Keys.Add ("HalloweenEvent");
        PlayFabClientAPI.GetUserData (request, (result) => {
            // A player with no saved event data keeps the current user data and still loads the
            // leaderboard reset time.
            UserDataRecord record;
            if(result.Data != null && result.Data.TryGetValue("HalloweenEvent", out record)) {
                UpdateEventData(record.Value, successCallback);
            } else {
                leaderboardManager.GetLeaderboardVersionResetTime(successCallback);
            }
        }, (error) => {
            Debug.Log ("Error while trying to get player event data : " + error.Error);
        });
    }

    [SkipAttribute]
    public void RegisterForEvent(System.Action successCallback = null, System.Action failureCallback = null) {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest ();
        request.FunctionName = "RegisterForEvent";
        request.FunctionParameter = new Dictionary<string, string> () {
			{ "statToChange" , StatName }
		};
        request.GeneratePlayStreamEvent = true;
        registerationSuccessCallback = successCallback;
        registerationFailureCallback = failureCallback;
        Singleton<UIManager>.Instance.AdTintPanel.Show();
        PlayFabClientAPI.ExecuteCloudScript (request, RegisterSuccessCallback, RegisterScriptError);
    }

    void RegisterSuccessCallback(ExecuteCloudScriptResult result) {
        // The tint panel shown in RegisterForEvent is hidden here on success and in
        // RegisterScriptError on failure.
        Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
        Singleton<UIManager>.Instance.topPanel.SetTimerandCounter(true);
        if(result.FunctionResult != null) {
            JSONNode node = SimpleJSON.JSON.Parse(result.FunctionResult.ToString());
            // The returned leaderboard version is what IsRegisteredForCurrentLeaderboard compares
            // with the active version.
            UserData.LeaderboardVersion = node ["LeaderboardVersion"].AsInt;
        }
        // Registering starts the event currency again from zero.
        Singleton<CurrencyManager>.Instance.EventCurrency = 0;
        Singleton<UIManager>.Instance.topPanel.SetTimerandCounter(IsRegisteredForCurrentLeaderboard);
        if(registerationSuccessCallback != null) {
            registerationSuccessCallback();
        }
        Debug.Log("Successfully registered for event");
    }

    void RegisterScriptError(PlayFabError error) {
        Debug.Log ("Error " + error.ErrorMessage);
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        if(registerationFailureCallback != null) {
            registerationFailureCallback();
        }
    }
    [SkipAttribute]
    public void GiveCollectable(EnemyType enemy) {

        // Looks up the candy count for this enemy type; a type missing from EnemyRewards gives no
        // award and no request.
        CandyReward reward = HalloweenEventData.EnemyRewards.Find((item) => { return item.Type == enemy; });
        if(reward == null ) {
            Debug.LogError("Enemy type " + enemy.ToString() + " not specified in config file");
            return;
        }

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest ();
        request.FunctionName = "RewardHalloweenCandy";
        request.FunctionParameter = new Dictionary<string, string> () {
            { "enemyType", enemy.ToString() }, 
            {"rewardCount", reward.Reward.ToString()},
            { "statToChange" , StatName }
		};
        request.GeneratePlayStreamEvent = true;
        PlayFabClientAPI.ExecuteCloudScript (request, RewardSuccessCallback, CollectScriptError);

        // The collectables are spawned at the enemy ship without waiting for the server reply,
        // using the configured count rather than the server total.
        spawner.ExplodeFromPosition(reward.Reward, Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.position);
    }

    void RewardSuccessCallback(ExecuteCloudScriptResult result) {
        if(result.FunctionResult == null) {
            return;
        }
        JSONNode node = SimpleJSON.JSON.Parse(result.FunctionResult.ToString());
        int candy = Singleton<CurrencyManager>.Instance.EventCurrency;
        // An empty result keeps the current total; otherwise the total becomes the server's Data
        // value, e.g. {"Data":42} sets EventCurrency to 42.
        if(node.Count > 0) {
            candy = node ["Data"].AsInt;
        }
        Singleton<CurrencyManager>.Instance.EventCurrency = candy;
        Debug.Log("Successfully rewarded candy");
    }


    void CollectScriptError(PlayFabError error) {
        Debug.Log ("Error " + error.ErrorMessage);
    }
}
