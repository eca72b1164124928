/*
 * Moves one captain through its states, with the currentState setter doing the work on every
 * change: it updates the captain's UI strip, runs entry logic for the new state and then raises
 * OnStateChanged. Init must run before anything else, because it stores the data and creates the
 * strip before entering None, where the unlock check runs against the highest galaxy reached.
 */
using System;
using UnityEngine;

[Serializable]
public class Captain
{
    public delegate void CaptainStateChange(CaptainState newState);

    public CaptainData Data;

    public Expedition LinkedExpedition;

    public CaptainStrip UIComponent;

    public CaptainStateChange OnStateChanged;

    private CaptainState _currentState = CaptainState.None;

    public CaptainState currentState
    {
        get => _currentState;
        set
        {
            _currentState = value;

            if (UIComponent != null)
            {
                UIComponent.SwitchState(_currentState);
            }

            // Entering None either unlocks at once, when HighestGalaxyReached already meets
            // Data.UnlockDistance, or waits on the galaxy-unlocked event. Unlock re-enters this
            // setter, so by the notification below _currentState has already become Available.
            switch (_currentState)
            {
                case CaptainState.None:
                    if (Singleton<EnemyShipManager>.Instance.HighestGalaxyReached >= Data.UnlockDistance)
                        Unlock();
                    else
                        Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += CheckForUnlockCondition;
                    break;
            }

            if (OnStateChanged != null)
                OnStateChanged(_currentState);
        }
    }

    public void Init(CaptainData data)
    {
        Data = data;

        UIComponent = Singleton<ExpeditionManager>.Instance.BottomPanelObject.AddCaptainStrip(this);

        currentState = CaptainState.None;
    }

    public void ActionButtonPressed()
    {
        switch (currentState)
        {
            case CaptainState.Available:
                Singleton<ExpeditionManager>.Instance.ShowExpeditionPanel(this);
                break;
            case CaptainState.Completed:
                Singleton<ExpeditionManager>.Instance.ShowExpeditionInfoPanel(this);
                break;
        }
    }

    public void SendOnExpedition(Expedition expObj)
    {
        LinkedExpedition = expObj;

        currentState = CaptainState.InProgress;

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ExpeditionEvent:Captain_" + Data.Index + ":Expedition_Started");
    }

    public void ReturnFromExpedition()
    {
        LinkedExpedition = null;

        currentState = CaptainState.Available;
    }

    /// <summary>
    /// Runs on each galaxy unlock. The comparison follows the enum's order, so it only acts while
    /// the state is at or before Locked.
    /// </summary>
    private void CheckForUnlockCondition()
    {
        if (currentState <= CaptainState.Locked && Singleton<EnemyShipManager>.Instance.HighestGalaxyReached >= Data.UnlockDistance)
            Unlock();
    }

    private void Unlock()
    {
        currentState = CaptainState.Available;
        // Unsubscribing here stops later galaxy unlocks from calling Unlock again.
        Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent -= CheckForUnlockCondition;

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ExpeditionEvent:Captain_" + Data.Index + ":Unlocked");
    }
}
