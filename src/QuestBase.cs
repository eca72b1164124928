/*
 * Moves a quest through the Locked, Listening, Intro, Active, Completed and Discarded states, and
 * each state change runs a hook that subclasses override. SetParams must run first: it copies the
 * targets, starts the quest Locked and creates the record that Save reuses. Load then restores
 * progress and state, and holds some states until the player ship spawns. Scripted quests show NPC
 * dialogue and raise analytics events on entry and finish. The last dialogue's callback calls
 * ButtonTrigger, which moves Intro to Active or claims a Completed reward. Static delegates,
 * shared by every instance, announce activation, completion, claim and discard to listeners in
 * other quests.
 */
using System.Collections;
using UnityEngine;

public class QuestBase : MonoBehaviour
{
    public QuestData questData;
    public QuestStrip UIComponent;

    [Header("General Settings")]
    public double target;
    public double rewardAmount;

    /// <summary>
    /// Compared against target in QuestTrigger, and reset to 0 each time the quest enters Intro.
    /// </summary>
    protected double _currentProgress;
    protected QuestState _currentState = QuestState.None;
    /// <summary>
    /// Set by both FinishQuest and DiscardQuest and saved as Done, so Load treats a discarded
    /// scripted quest the same as a finished one.
    /// </summary>
    protected bool _completed;

    /// <summary>
    /// Created by SetParams and refilled on every Save, so Save needs SetParams to have run and
    /// returns the same object each time.
    /// </summary>
    private QuestSaveData _saveData;

    public delegate void QuestProgressed(QuestBase quest);

    /// <summary>
    /// These delegates are static, so a subscription made by one quest hears events from every
    /// quest; subclasses filter them by QuestID.
    /// </summary>
    public static QuestProgressed OnQuestProgress;

    public delegate void QuestActivated(QuestBase quest);

    public static QuestActivated OnQuestActivated;

    public delegate void QuestCompleted(QuestBase quest);

    public static QuestCompleted OnQuestCompleted;

    public delegate void QuestClaimed(QuestBase quest);

    public static QuestClaimed OnQuestClaimed;

    public delegate void QuestDiscard(QuestBase quest);

    public static QuestDiscard OnQuestDiscarded;

    #region Getters

    public QuestState CurrentState
    {
        get { return _currentState; }
    }

    public double progressAmount
    {
        get { return _currentProgress; }
    }

    public float progressPercentage
    {
        // Double division, so a target of 0 gives infinity or NaN instead of throwing; progress 3
        // of target 4 gives 0.75.
        get { return (float) (_currentProgress / target); }
    }

    public bool Completed
    {
        get { return _completed; }
    }

    #endregion

    #region Setup

    /// <summary>
    /// Copies target and reward into fields so subclasses can change them per instance without
    /// touching the shared QuestData.
    /// </summary>
    public virtual void SetParams(QuestData data)
    {
        questData = data;
        target = data.target;
        rewardAmount = data.rewardAmount;

        _currentState = QuestState.Locked;
        _saveData = new QuestSaveData();
    }

    /// <summary>
    /// Needs questData from SetParams. For scripted quests it rewrites savedData.State in place: a
    /// finished quest becomes Discarded, and a Listening quest drops back to Locked. The Locked
    /// case waits for the ship spawn, and ListenOnSpawn then sets Listening, which attaches the
    /// activation listeners again.
    /// </summary>
    public void Load(QuestSaveData savedData)
    {
        _currentProgress = savedData.Amt;
        target = savedData.Target;
        _completed = savedData.Done;

        if (questData.questType == QuestType.SCRIPTED)
        {
            if (_completed)
            {
                savedData.State = QuestState.Discarded;
            }
            else if (savedData.State == QuestState.Listening)
            {
                savedData.State = QuestState.Locked;
            }

            if (savedData.State == QuestState.Locked)
            {
                Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += ListenOnSpawn;
            }
        }

        // An Intro quest waits for the ship spawn before it replays its entry dialogue. A saved
        // Locked state equals the one SetParams set, so SetState returns without doing anything.
        if (savedData.State == QuestState.Intro)
        {
            Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += ActivateOnSpawn;
        }
        else
        {
            SetState(savedData.State);
        }
    }

    private void ActivateOnSpawn()
    {
        // Unsubscribes before acting, so the handler fires only for the first spawn after loading.
        Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= ActivateOnSpawn;
        SetState(QuestState.Intro);
    }

    private void ListenOnSpawn()
    {
        Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= ListenOnSpawn;
        SetState(QuestState.Listening);
    }

    /// <summary>
    /// Copies the live fields into the record that SetParams created, and returns it.
    /// </summary>
    public QuestSaveData Save()
    {
        _saveData.ID = questData.QuestID;
        _saveData.State = _currentState;
        _saveData.Amt = _currentProgress;
        _saveData.Done = _completed;
        _saveData.Target = target;
        return _saveData;
    }

    #endregion

    #region Logic

    /// <summary>
    /// The early return drops repeated requests, so a hook never runs twice for the same state. The
    /// field is set before the hook runs, so a hook that calls SetState again nests inside this
    /// call and its later state remains. For example, QuestEntry moves the quest to Active.
    /// </summary>
    public void SetState(QuestState newState)
    {
        if (_currentState == newState) return;
        _currentState = newState;

        switch (newState)
        {
            case QuestState.Locked:
                break;
            case QuestState.Listening:
                CheckForActivation();
                break;
            case QuestState.Intro:
                QuestEntry();
                break;
            case QuestState.Active:
                StartQuest();
                break;
            case QuestState.Completed:
                FinishQuest();
                break;
            case QuestState.Discarded:
                DiscardQuest();
                break;
        }
    }

    protected virtual void CheckForActivation()
    {
    }

    /// <summary>
    /// A scripted quest marked direct, with at least one entry message, shows plain dialogues and
    /// goes straight to Active. Any other scripted quest shows critical dialogues and waits for
    /// ButtonTrigger from the last one. A non-scripted quest skips dialogue. The save runs last,
    /// after any nested move to Active.
    /// </summary>
    protected virtual void QuestEntry()
    {
        _currentProgress = 0;

        if (questData.questType == QuestType.SCRIPTED)
        {
            if (questData.isDirect && questData.entryMessages.Length > 0)
            {
                ShowDirectDialogue(questData.entryMessages);
                SetState(QuestState.Active);
            }
            else
            {
                ShowFTUEDialogue(questData.entryMessages);
            }

            // The ID is cast to ScriptedQuestType for its name; an ID whose name is Tap sends
            // "FTUEEvent:Tap:Tap_Started".
            var id = ((ScriptedQuestType) (questData.QuestID)).ToString();
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent" + ":" + id + ":" + id + "_Started");
        }
        else
        {
            SetState(QuestState.Active);
        }

        Singleton<SaveManager>.Instance.SaveData();
    }

    /// <summary>
    /// Overrides call base to keep the activation broadcast and the strip refresh; the strip is
    /// optional here.
    /// </summary>
    protected virtual void StartQuest()
    {
        if (OnQuestActivated != null)
        {
            OnQuestActivated(this);
        }

        if (UIComponent != null)
        {
            UIComponent.RequestUpdate();
        }
    }

    /// <summary>
    /// Only an Active quest can complete; with target 5, progress 5 completes it and progress 4
    /// does nothing.
    /// </summary>
    protected virtual void QuestTrigger()
    {
        if (_currentState != QuestState.Active) return;

        if (_currentProgress >= target)
        {
            SetState(QuestState.Completed);
        }
    }

    /// <summary>
    /// Odin's Button attribute lets this run from the Inspector; run that way, it bypasses SetState
    /// and leaves CurrentState unchanged.
    /// </summary>
    [Sirenix.OdinInspector.Button]
    protected virtual void FinishQuest()
    {
        _completed = true;

        if (questData.questType == QuestType.SCRIPTED)
        {
            if (questData.isDirect && questData.exitMessages.Length > 0)
            {
                ShowDirectDialogue(questData.exitMessages);
            }
            else
            {
                // claimMode marks the packets as claims, and the last one's ButtonTrigger finds
                // the quest Completed and claims the reward.
                ShowFTUEDialogue(questData.exitMessages, true);
            }

            var id = ((ScriptedQuestType) (questData.QuestID)).ToString();
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent" + ":" + id + ":" + id + "_Completed");
        }

        if (OnQuestCompleted != null)
        {
            OnQuestCompleted(this);
        }

        Singleton<SaveManager>.Instance.SaveData();
    }

    /// <summary>
    /// Marks the quest done as well, so a discarded quest saves with Done set.
    /// </summary>
    protected virtual void DiscardQuest()
    {
        _completed = true;

        if (OnQuestDiscarded != null)
        {
            OnQuestDiscarded(this);
        }
    }

    #endregion

    /// <summary>
    /// Pays out from questData.rewardAmount, raises OnQuestClaimed, then discards the quest.
    /// </summary>
    public void ClaimReward()
    {
        switch (questData.rewardType)
        {
            case RewardType.Gold:
                // The integer Random.Range excludes its upper bound, so 10 to 19 coins burst out.
                Singleton<CoinSpawner>.Instance.ExplodeFromCenter(questData.rewardAmount, Random.Range(10, 20));
                break;
            case RewardType.Crystals:
                // The cast truncates, so a reward of 2.9 gives 2 crystals.
                Singleton<CrystalSpawner>.Instance.Explode((int) questData.rewardAmount, 2);
                break;
            case RewardType.Credits:
                break;
        }

        if (OnQuestClaimed != null)
        {
            OnQuestClaimed(this);
        }

        // Runs after the claim listeners, so they still see the quest as Completed.
        SetState(QuestState.Discarded);
    }

    /// <summary>
    /// The dialogue callback and the quest strip button both call this, and it acts by state. Intro
    /// closes the dialogue and starts the quest, Active asks for a pointer to the target, and
    /// Completed claims the reward. Any other state does nothing.
    /// </summary>
    public void ButtonTrigger()
    {
        if (_currentState == QuestState.Intro)
        {
            Singleton<PopUpManager>.Instance.dialogueHandler.HideCritical();
            SetState(QuestState.Active);
        }
        else if (_currentState == QuestState.Active)
        {
            ShowMeTrigger();
        }
        else if (_currentState == QuestState.Completed)
        {
            ClaimReward();
            Singleton<PopUpManager>.Instance.dialogueHandler.HideCritical();
        }
    }

    /// <summary>
    /// Hides the missions window, then lets the subclass point at its target.
    /// </summary>
    protected virtual void ShowMeTrigger()
    {
        Singleton<QuestManager>.Instance.missionsWindow.Hide();
        HandleUIPointer();
    }

    protected virtual void HandleUIPointer()
    {
    }

    #region Utilities

    /// <summary>
    /// Sends one packet per NPC in order, and only the last gets the ButtonTrigger callback. With
    /// three NPCs, only the third packet advances the quest.
    /// </summary>
    private void ShowFTUEDialogue(NPC[] npcs, bool claimMode = false)
    {
        for (var i = 0; i < npcs.Length; i++)
        {
            var packet = new CriticalDialogueData();
            packet.assigneeIcon = npcs[i].icon;
            packet.assigneeName = npcs[i].name;
            packet.messages = npcs[i].messages;
            packet.isClaim = claimMode;
            if (i == npcs.Length - 1)
            {
                packet.callback += ButtonTrigger;
            }

            Singleton<PopUpManager>.Instance.dialogueHandler.ShowCritical(packet);
        }
    }

    /// <summary>
    /// These packets carry no callback, so nothing in this method advances the quest.
    /// </summary>
    private void ShowDirectDialogue(NPC[] npcs)
    {
        for (var i = 0; i < npcs.Length; i++)
        {
            var packet = new NormalDialogueData();
            packet.assigneeIcon = npcs[i].icon;
            packet.assigneeName = npcs[i].name;
            packet.messages = npcs[i].messages;
            packet.dialogueType = DialogueCategory.FTUE;

            Singleton<PopUpManager>.Instance.dialogueHandler.ShowNormal(packet);
        }
    }

    /// <summary>
    /// Must run as a coroutine. It brings the bottom panel in if it is off screen. It then waits,
    /// in order, for its tween to end, for it to be on screen, and for the star map, the galaxy
    /// dialogue and the idle gold window to be gone.
    /// </summary>
    protected IEnumerator WaitForBottomPanel()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            Singleton<UIManager>.Instance.bottomPanel.GetIn();
        }

        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isTweening);
        yield return new WaitUntil(() => Singleton<UIManager>.Instance.bottomPanel.isOnScreen);
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.starMapHandler.isAnimating &&
                                         !Singleton<UIManager>.Instance.starMapHandler.isOnScreen);
        yield return new WaitUntil(() => !GalaxyDialogue.isShowing);
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.idleGoldWindow.isAnimating &&
                                         !Singleton<UIManager>.Instance.idleGoldWindow.isOnScreen);

        // Closes the tracked windows before the subclass places its pointer.
        Singleton<UIManager>.Instance.windowTracker.CloseAll();
        HandleUIPointer();
    }

    #endregion
}
