/*
 * Keeps a game clock anchored to a time from the PlayFab server and advanced by unscaled frame
 * time, and tracks total play time. GetServerTime asks the server; the success callback passes the
 * time to SetServerTime, which resets the anchor and raises OnServerTimeReceivedEvent. On pause
 * the current server time is remembered; on resume a fresh server time is requested, and its
 * arrival yields minimizeTime. Offline time and paused time are measured against ServerTime. A
 * coroutine shows a feedback popup after 30 s once the comic is done.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;
using Sirenix.OdinInspector;
using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
    private Coroutine loginTimer;
    
    public delegate void OnServerTimeReceived();

    private DateTime _gameStartTime;

    [ReadOnly] public bool IsTimeSet;
    [ReadOnly] public bool IsOfflineTimeSet;

    [ReadOnly] public float unscaledTimeSinceServerTime;

    private ObscuredDouble _totalPlayTime;

    public OnServerTimeReceived OnServerTimeReceivedEvent;

    /// <summary>
    /// The stored server time plus the unscaled seconds counted since it was set.
    /// </summary>
    public DateTime ServerTime => _gameStartTime.AddSeconds(unscaledTimeSinceServerTime);
    public ObscuredDouble TotalPlayTime => _totalPlayTime;

    private DateTime pauseStartTime;

    [ReadOnly] public float minimizeTime;
    private bool startRequestTimeCountdown;
    [ReadOnly] public float requestTime;

    public void Load()
    {
        _totalPlayTime = Singleton<SaveManager>.Instance.WorkingGameData.GameSave.totalTime;
    }

    public void Save()
    {
        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.totalTime = _totalPlayTime;
    }

    private void Update()
    {
        // Both clocks advance only after a server time has been set.
        if (IsTimeSet)
        {
            unscaledTimeSinceServerTime = unscaledTimeSinceServerTime + Time.unscaledDeltaTime;
            _totalPlayTime = _totalPlayTime + Time.unscaledDeltaTime;
        }

        if (startRequestTimeCountdown)
        {
            // Measures how long a pending server time request has taken, for logging.
            requestTime += Time.unscaledDeltaTime;
        }
    }

    public void GetServerTime()
    {
        // Offline or not logged in, nothing is requested and the clock stays unchanged.
        if (Application.internetReachability == NetworkReachability.NotReachable || !PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }

        startRequestTimeCountdown = true;
        requestTime = 0;

        GetTimeRequest request = new GetTimeRequest();
        PlayFabClientAPI.GetTime(request, OnReceivedServerTimeSuccess, OnReceivedServerTimeError);
    }

    private void OnReceivedServerTimeSuccess(GetTimeResult result)
    {
        Debug.Log("Received server time as " + result.Time.ToLocalTime());
        Debug.Log("Actual local time as " + DateTime.Now.ToLocalTime());
        Debug.Log("Request time :  " + requestTime);

        startRequestTimeCountdown = false;
        SetServerTime(result.Time);
    }

    private void OnReceivedServerTimeError(PlayFabError erro)
    {
        startRequestTimeCountdown = false;

        Debug.LogError("Server time failed " + erro.ErrorMessage);
    }

    void OnApplicationPause(bool state)
    {
        // Pause and resume are ignored until a server time has been set.
        if (!IsTimeSet)
        {
            return;
        }

        if (state)
        {
            // Recorded as server time so that SetServerTime can subtract it after the resume
            // request returns.
            pauseStartTime = ServerTime;
            Debug.Log("Game paused");
        }
        else if (!state)
        {
            GetServerTime();
        }
    }

    public TimeSpan GetOfflineTime()
    {
        // A save time that doesn't parse in the current culture counts as no time away.
        DateTime lastSaveTime;
        if (Application.internetReachability != NetworkReachability.NotReachable
            && DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastSaveTime, out lastSaveTime))
        {
            // Needs network reachability; offline the result is zero, as on a parse failure.
            return ServerTime.Subtract(lastSaveTime);
        }

        return new TimeSpan();
    }

    public TimeSpan GetPausedTime()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Depends on pauseStartTime from the last pause.
            return ServerTime.Subtract(pauseStartTime);
        }

        return new TimeSpan();
    }

    public void SetServerTime(DateTime time)
    {
        // Stored as UTC and the elapsed counter restarted, so ServerTime equals the received time
        // at this moment.
        _gameStartTime = time.ToUniversalTime();
        unscaledTimeSinceServerTime = 0;
        if (IsTimeSet == false)
        {
            IsTimeSet = true;
        }
        else
        {
            // On later syncs, the gap from the pause. Example: paused at server second 1000, new
            // server time at second 1330, so minimizeTime is 330.
            minimizeTime = (float) (ServerTime - pauseStartTime).TotalSeconds;
            Debug.Log("Minimized time : " + minimizeTime);
        }

        if (OnServerTimeReceivedEvent != null)
            OnServerTimeReceivedEvent();
    }
    
    
    /// <summary>
    /// Sets the anchor from the device's local clock minus the seconds since app start. It marks
    /// IsOfflineTimeSet, not IsTimeSet, so Update does not advance the clock from this.
    /// </summary>
    public void SetLocalServerTime()
    {
        _gameStartTime = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
        IsOfflineTimeSet = true;

        if (OnServerTimeReceivedEvent != null)
            OnServerTimeReceivedEvent();
    }

    #region TIMERS

    public void StartLoginTimer()
    {
        loginTimer = StartCoroutine(LoginTimer());
    }

    public void StopLoginTimer()
    {
        if (loginTimer != null) { StopCoroutine(loginTimer); loginTimer = null; }
    }

    private IEnumerator LoginTimer()
    {
        WaitForSeconds wait = new WaitForSeconds(30f);
        yield return wait;
        // Waits 30 seconds first, then for as long as the comic is not done.
        yield return new WaitUntil(() => Singleton<SaveManager>.Instance.WorkingGameData.GameSave.comicDone);
        Singleton<PopUpManager>.Instance.ShowFeedbackPopup();
    }

    #endregion

    /// <summary>
    /// Inspector buttons that run the pause and resume paths by hand.
    /// </summary>
    [Button(ButtonSizes.Small)]
    public void ForcePause()
    {
        OnApplicationPause(true);
    }

    [Button(ButtonSizes.Small)]
    public void ForceUnPause()
    {
        OnApplicationPause(false);
    }
}
