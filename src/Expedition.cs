/*
 * Runs one expedition's lifecycle. Init registers a UI strip and listens for server time, and the
 * CurrentState setter pushes each state to that strip, handles unlocking by research level and
 * notifies listeners. Starting an expedition links the selected captain, stamps the server start
 * time and saves. The remaining time comes from that start time: it is recalculated on server-time
 * events and app resume, and Update counts it down each frame. Reaching zero by either path calls
 * FinishExpedition, which marks the captain completed and saves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Expedition : MonoBehaviour
{
    public ExpeditionData Data;

    public ExpeditionStrip UIComponent;

    public bool IsRewardDoubled;
    public delegate void ExpeditionStateChange(ExpeditionState newState);
    public ExpeditionStateChange OnStateChanged;

    private ExpeditionState _currentState = ExpeditionState.None;
    public ExpeditionState CurrentState
    {
        get { return _currentState; }
        // Every assignment, even of the same value, updates the strip and raises OnStateChanged.
        // Setting Locked when the research level is already high enough unlocks at once. That
        // nested assignment raises Available, and the outer call then raises OnStateChanged again
        // with Available.
        set
        {
            _currentState = value;
            if (UIComponent != null)
            {
                UIComponent.ChangeState(_currentState);
            }
            switch (_currentState)
            {
                case ExpeditionState.Locked:
                    //check if it's time to unlock 

                    //only subscribe if not unlocked
                    if (Singleton<ResearchHandler>.Instance.ResearchLevel < Data.UnlockResearchLevel)
                    {
                        Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent += CheckForUnlockCondition;
                    }
                    else
                    {
                        Unlock();
                    }
                    break;
                default:
                    break;
            }

            if (OnStateChanged != null)
            {
                OnStateChanged(_currentState);
            }
        }
    }

   

    private Captain _linkedCaptain;
    public Captain LinkedCaptain
    {
        get
        {
            return _linkedCaptain;
        }

        // Also points the captain back at this expedition; assigning null clears only this side of
        // the link.
        set
        {
            _linkedCaptain = value;
            if (_linkedCaptain != null)
            {
                _linkedCaptain.LinkedExpedition = this;
            }
        }
    }

    private DateTime _startTime;
    public DateTime StartTime
    {
        get
        {
            return _startTime;
        }

        // Assigning recomputes TimeLeft, so LinkedCaptain must already be set for its time perk to
        // apply.
        set
        {
            _startTime = value;
            CalculateTimeLeft();
        }
    }

    /// <summary>
    /// Seconds remaining, floored at zero when recalculated. Between resyncs, Update decrements it
    /// using scaled frame time.
    /// </summary>
    public float TimeLeft;

    public void Init(ExpeditionData data)
    {
        Data = data;
        UIComponent = Singleton<ExpeditionManager>.Instance.PanelObject.AddStrip(this);
        CurrentState = ExpeditionState.None;

        Singleton<TimeManager>.Instance.OnServerTimeReceivedEvent += UpdateTimer;
    }

    /// <summary>
    /// Resyncs with the server time and finishes the expedition if it is already due.
    /// </summary>
    private void UpdateTimer()
    {
        switch (CurrentState)
        {
            case ExpeditionState.InProgress:
                CalculateTimeLeft();
                if (TimeLeft <= 0)
                {
                    FinishExpedition();
                }
                break;
                
        }
    }

    private void Update()
    {
        switch (CurrentState)
        { 
            case ExpeditionState.InProgress:
                TimeLeft -= Time.deltaTime;
                if (TimeLeft <= 0)
                {
                    FinishExpedition();
                }
                break;
        }
    }

    /// <summary>
    /// Resyncs on resume, since no frames were counted while the app was paused.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (!isPaused)
        {
            if(CurrentState == ExpeditionState.InProgress)
            {
                CalculateTimeLeft();
            }
        }
    }

    public void ExpeditionButtonPressed()
    {
        switch (CurrentState)
        {
            case ExpeditionState.Available:
                UIComponent.Expand();
                break;
        }
    }

    /// <summary>
    /// Only an Available expedition can start; any other state plays the fail sound.
    /// </summary>
    public void ActionButtonPressed()
    {
        switch (CurrentState)
        {
            case ExpeditionState.Available:
                Singleton<ExpeditionManager>.Instance.PanelObject.Hide();
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ExpeditionEvent:Expedition_" + Data.Index + ":Started");
                TriggerExpedition();
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
                break;
            default:
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
                break;
        }
    }

    private void TriggerExpedition()
    {
        LinkedCaptain = Singleton<ExpeditionManager>.Instance.SelectedCaptain;
        SendExpedition();
        Singleton<NotificationHandler>.Instance.SetExpeditionNotification(this);
    }

    public void ResendExpedition()
    {
        SendExpedition();
    }

    /// <summary>
    /// The captain must be linked first: TriggerExpedition sets it, and ResendExpedition reuses the
    /// current one. Starting also resets the reward doubling flag.
    /// </summary>
    private void SendExpedition()
    {
        LinkedCaptain.SendOnExpedition(this);
        StartTime = Singleton<TimeManager>.Instance.ServerTime;
        IsRewardDoubled = false;
        CurrentState = ExpeditionState.InProgress;
        Singleton<SaveManager>.Instance.SaveData(true);
    }

    public void FinishExpedition()
    {
        LinkedCaptain.currentState = CaptainState.Completed;
        // A MinValue start makes CalculateTimeLeft clamp TimeLeft to 0. The Completed state then
        // stops Update and UpdateTimer from finishing it again.
        StartTime = DateTime.MinValue;
        CurrentState = ExpeditionState.Completed;
        //display feedback to player 
        Singleton<UIManager>.Instance.feedbackHandler.ShowExpedetionFeedback();
        Singleton<SaveManager>.Instance.SaveData(true);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ExpeditionEvent:Expedition_" + Data.Index + ":Completed");
    }

    /// <summary>
    /// Back-dates the start so the expedition ends one minute from now, leaving the state as it is.
    /// Example: TimeRequired 600 s with a 25% time perk gives 450 s, so the start becomes now + 60
    /// − 450 = now − 390 and the finish lands at now + 60.
    /// </summary>
    public void AlmostFinishExpedition()
    {
        float timeToComplete = Data.TimeRequired;

        if(LinkedCaptain != null && LinkedCaptain.Data.PerkType == CaptainPerkType.ReduceExpeditionTime)
        {
            //reduce completion time 
            timeToComplete = ((100 - LinkedCaptain.Data.PercentageAmount) * (timeToComplete / 100));
        }
        StartTime = Singleton<TimeManager>.Instance.ServerTime.AddMinutes(1).AddSeconds(-timeToComplete);
    }

    /// <summary>
    /// With a time perk, the duration is scaled by (100 − percent) / 100, so 3600 s with 20%
    /// becomes 80 × 36 = 2880 s. The result is the finish time minus the server time, floored at
    /// zero.
    /// </summary>
    private void CalculateTimeLeft()
    {
        //calculate remaining seconds 
        float timeToComplete = Data.TimeRequired;

        if (LinkedCaptain != null && LinkedCaptain.Data.PerkType == CaptainPerkType.ReduceExpeditionTime)
        {
            //reduce completion time 
            timeToComplete = ((100 - LinkedCaptain.Data.PercentageAmount) * (timeToComplete / 100));
        }

        DateTime finishTime = StartTime.AddSeconds(timeToComplete);
        TimeSpan ts = finishTime.Subtract(Singleton<TimeManager>.Instance.ServerTime);
        TimeLeft = Mathf.Max((float)ts.TotalSeconds, 0f);
    }

    /// <summary>
    /// Returns and unlinks the captain. Only Completed or InProgress fall back to Available; other
    /// states are kept.
    /// </summary>
    public void ResetExpedition()
    {
        IsRewardDoubled = false;

        if (LinkedCaptain != null)
        {
            LinkedCaptain.ReturnFromExpedition();
            LinkedCaptain = null;
        }

        if (CurrentState == ExpeditionState.Completed ||
            CurrentState == ExpeditionState.InProgress)
        {
            CurrentState = ExpeditionState.Available;
        }
    }

    private void CheckForUnlockCondition()
    {
        if (Singleton<ResearchHandler>.Instance.ResearchLevel >= Data.UnlockResearchLevel)
        {
            Unlock();
        }
    }

    /// <summary>
    /// Removing the handler does nothing if it was never added, as when the setter unlocks straight
    /// away.
    /// </summary>
    private void Unlock()
    {
        CurrentState = ExpeditionState.Available;
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ExpeditionEvent:Expedition_" + Data.Index + ":Unlocked");
        Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent -= CheckForUnlockCondition;
    }

    /// <summary>
    /// Unity's integer Random.Range excludes the maximum, so the result runs from MinEnemiesKilled
    /// to MaxEnemiesKilled − 1, or equals the minimum when both are equal.
    /// </summary>
    public int GetGenemyKillCount()
    {
        return UnityEngine.Random.Range(Data.MinEnemiesKilled, Data.MaxEnemiesKilled);
    }

}
