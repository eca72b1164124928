/*
 * Builds and tracks the game's quests. Init subscribes to the static quest activation and discard
 * events. Then, unless the game is simulated or the first-time tutorial is switched off, it adds
 * one component per scripted and common quest to this GameObject, each fed its config entry by
 * quest ID. Save writes each quest's data into the working save lists by index, and Load matches
 * saved entries back to quests by ID. The activation and discard events keep the two active lists
 * and the missions window in step. Common quests open once no scripted quest is active and a
 * research-or-distance gate passes; a coroutine then fills free slots with random quests of
 * distinct types.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestManager : Singleton<QuestManager>
{

    /// <summary>
    /// Supplies quest parameters, looked up by QuestID in its _scriptedQuests and _commonQuests
    /// lists.
    /// </summary>
    public QuestConfig config;
    /// <summary>
    /// The assignment coroutine keeps picking until activeCQ holds this many quests, so the default
    /// 2 means two common quests of different types at once.
    /// </summary>
    [SerializeField] private int maxQuestSlots = 2;
    /// <summary>
    /// Compared with the distance level cast to int: with research level 0, level 150 still returns
    /// early, and level 151 opens common quests.
    /// </summary>
    [SerializeField] private int distanceForCommonQuests = 151;


    public GameObject dockBtn;
    [SerializeField] private GameObject newQuestsBtn;
    [SerializeField] private Notif newQuestsNotif;

    public MissionsWindow missionsWindow;
    public TapInstructor tapInstructor;
    [SerializeField] private QuestFeedbackObj feedbackObj;

    

    /// <summary>
    /// Holds every quest component ever added, active or not; activeSQ and activeCQ hold only those
    /// reported through OnQuestActivated and not yet discarded.
    /// </summary>
    List<QuestBase> scriptedQuests;
    List<QuestBase> commonQuests;

    List<QuestBase> activeSQ;
    List<QuestBase> activeCQ;

    /// <summary>
    /// Set only when scripted quests are populated, so it stays null when simulated;
    /// AllowBottomPanel then reads false unless the tutorial is off.
    /// </summary>
    QuestBase firstLeveUpQuest;

    /// <summary>
    /// True when the tutorial is off, or once quest ID 3 is active or completed; false while that
    /// quest is missing or in an earlier state.
    /// </summary>
    public bool AllowBottomPanel { 
        get {
            if (DisableFTUE)
                return true;

            return firstLeveUpQuest != null && (firstLeveUpQuest.Completed || firstLeveUpQuest.CurrentState == QuestState.Active);
        } 
    }

    bool _readyForCQ = false;

    [SerializeField]
    private bool _disableFTUE;
    public bool DisableFTUE {
        get {
            return _disableFTUE;
        }
    }

    /// <summary>
    /// The lists must exist before the events are subscribed, because the handlers add to them. The
    /// early returns come after the subscription and window init, so in a simulated or tutorial-off
    /// game the lists stay empty and CheckForCommonQuests is never hooked.
    /// </summary>
    public void Init() {
        scriptedQuests = new List<QuestBase>();
        commonQuests = new List<QuestBase>();
        activeSQ = new List<QuestBase>();
        activeCQ = new List<QuestBase>();

        // These are class-level events on QuestBase, so one subscription hears every quest
        // instance.
        QuestBase.OnQuestActivated += OnQuestActive;
        QuestBase.OnQuestDiscarded += OnQuestRemoved;


        missionsWindow.Init();

        if (Singleton<SimulationManager>.Instance.IsSimulated)
            return;

        if (DisableFTUE)
            return;

        PopulateScriptedQuests();
        PopulateCommonQuests();
        Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += CheckForCommonQuests;


        // ID 3 is the level-up ship quest added in PopulateScriptedQuests; Find gives null if it
        // is absent.
        firstLeveUpQuest = scriptedQuests.Find(item => item.questData.QuestID == 3);

    }

    void PopulateCommonQuests() {
        // The number is the QuestID looked up in the common-quest config, not a slot index.
        AddToCommonList(gameObject.AddComponent<Q_LevelMainShip>(), 32);
        AddToCommonList(gameObject.AddComponent<Q_EarnGold>(), 38);
        AddToCommonList(gameObject.AddComponent<Q_KillEnemy>(), 43);
    }

    void FinishCommonQuests() {
        for (int i = 0; i < commonQuests.Count; i++)
        {
            commonQuests[i].SetState(QuestState.Completed);
        }
    }


    /// <summary>
    /// Each block adds a component and passes it the config entry whose ID is noted above it. Some
    /// also get a target: the first or second fleet ship, the laser ability, the first captain, the
    /// first expedition or the gold-burst shop item. The order here is the order in scriptedQuests,
    /// which AddScriptedToSave writes by index.
    /// </summary>
    void PopulateScriptedQuests() {

        //1
        SQ_Tap sq_tap = gameObject.AddComponent<SQ_Tap>();
        sq_tap.SetParams(config._scriptedQuests.Find(x => x.QuestID == 1));
        AddToScriptedList(sq_tap);

        //2
        SQ_KillEnemies sq_kill = gameObject.AddComponent<SQ_KillEnemies>();
        sq_kill.SetParams(config._scriptedQuests.Find(x => x.QuestID == 2), EnemyType.None);
        AddToScriptedList(sq_kill);

        //3
        SQ_LevelUpShip sq_levelupship = gameObject.AddComponent<SQ_LevelUpShip>();
        sq_levelupship.SetParams(config._scriptedQuests.Find(x => x.QuestID == 3));
        AddToScriptedList(sq_levelupship);

        //5
        SQ_UnlockFleet1 sq_unlockfleet1 = gameObject.AddComponent<SQ_UnlockFleet1>();
        // Needs FleetManager, AbilityManager, ExpeditionManager and ShopManager ready before Init,
        // since their lists are indexed directly here.
        sq_unlockfleet1.SetParams(config._scriptedQuests.Find(x => x.QuestID == 5), Singleton<FleetManager>.Instance.Ships[0]);
        AddToScriptedList(sq_unlockfleet1);

        //10
        SQ_UnlockFleet2 sq_unlockfleet2 = gameObject.AddComponent<SQ_UnlockFleet2>();
        sq_unlockfleet2.SetParams(config._scriptedQuests.Find(x => x.QuestID == 10), Singleton<FleetManager>.Instance.Ships[1]);
        AddToScriptedList(sq_unlockfleet2);

        //14
        SQ_UnlockLaser sq_unlocklaser = gameObject.AddComponent<SQ_UnlockLaser>();
        sq_unlocklaser.SetParams(config._scriptedQuests.Find(x => x.QuestID == 14), Singleton<AbilityManager>.Instance.LaserAbility);
        AddToScriptedList(sq_unlocklaser);

        //15
        SQ_UseLaser sq_uselaser = gameObject.AddComponent<SQ_UseLaser>();
        sq_uselaser.SetParams(config._scriptedQuests.Find(x => x.QuestID == 15), Singleton<AbilityManager>.Instance.LaserAbility);
        AddToScriptedList(sq_uselaser);

        //16
        SQ_SendExpedition sq_sendexpedition = gameObject.AddComponent<SQ_SendExpedition>();
        sq_sendexpedition.SetParams(config._scriptedQuests.Find(x => x.QuestID == 16), Singleton<ExpeditionManager>.Instance.CaptainList[0]);
        AddToScriptedList(sq_sendexpedition);

        //17
        SQ_ReceiveExpeditionReward sq_recieveexpeditionrew = gameObject.AddComponent<SQ_ReceiveExpeditionReward>();
        sq_recieveexpeditionrew.SetParams(config._scriptedQuests.Find(x => x.QuestID == 17), Singleton<ExpeditionManager>.Instance.ExpeditionList[0]);
        AddToScriptedList(sq_recieveexpeditionrew);

        //19
        SQ_PerformResearch sq_performReasearch = gameObject.AddComponent<SQ_PerformResearch>();
        sq_performReasearch.SetParams(config._scriptedQuests.Find(x => x.QuestID == 19));
        AddToScriptedList(sq_performReasearch);

        //20
        SQ_FirstTech sq_first_tech = gameObject.AddComponent<SQ_FirstTech>();
        sq_first_tech.SetParams(config._scriptedQuests.Find(x => x.QuestID == 20));
        AddToScriptedList(sq_first_tech);

        //21
        SQ_GoldShipment sq_goldShip = gameObject.AddComponent<SQ_GoldShipment>();
        sq_goldShip.SetParams(config._scriptedQuests.Find(x => x.QuestID == 21), Singleton<ShopManager>.Instance.GetItem(ShopItemType.GoldBurst));
        AddToScriptedList(sq_goldShip);
    }

    /// <summary>
    /// The default id of -1 skips SetParams and leaves the quest without config data; every call
    /// shown passes an ID.
    /// </summary>
    void AddToCommonList<T>(T quest, int id = -1) where T : QuestBase
    {
        if (id != -1){
            quest.SetParams(config._commonQuests.Find(x => x.QuestID == id));
        }
        commonQuests.Add(quest);
    }

    void AddToScriptedList<T>(T quest) where T : QuestBase
    {
        scriptedQuests.Add(quest);
    }



    #region Save/Load

    /// <summary>
    /// Each list is written by position: index i is overwritten if the save list is long enough,
    /// otherwise appended. Saved entries past the quest count are left as they are.
    /// </summary>
    public void Save() {
        AddScriptedToSave();
        AddCommonToSave();
    }

    void AddScriptedToSave()
    {
        for (int i = 0; i < scriptedQuests.Count; i++)
        {
            QuestSaveData data = scriptedQuests[i].Save();

            if(Singleton<SaveManager>.Instance.WorkingGameData.Quest.ScriptedQ.Count <= i) {
                Singleton<SaveManager>.Instance.WorkingGameData.Quest.ScriptedQ.Add(data);
            }
            else{
                Singleton<SaveManager>.Instance.WorkingGameData.Quest.ScriptedQ[i] = data;
            }
        }
    }

    void AddCommonToSave(){

        for (int i = 0; i < commonQuests.Count; i++)
        {
            QuestSaveData data = commonQuests[i].Save();

            if (Singleton<SaveManager>.Instance.WorkingGameData.Quest.CommonQ.Count <= i)
            {
                Singleton<SaveManager>.Instance.WorkingGameData.Quest.CommonQ.Add(data);
            }
            else
            {
                Singleton<SaveManager>.Instance.WorkingGameData.Quest.CommonQ[i] = data;
            } 
        }
        
    }

    /// <summary>
    /// On a fresh save the lists are empty, so they are first seeded from the quests' current Save
    /// output; LoadQuests then has an entry for every quest.
    /// </summary>
    public void Load() {

        if (Singleton<SaveManager>.Instance.WorkingGameData.Quest.ScriptedQ.Count == 0)
        {
            AddScriptedToSave();
        }

        if (Singleton<SaveManager>.Instance.WorkingGameData.Quest.CommonQ.Count == 0)
        {
            AddCommonToSave();
        }

        LoadQuests(Singleton<SaveManager>.Instance.WorkingGameData.Quest.ScriptedQ, scriptedQuests);
        LoadQuests(Singleton<SaveManager>.Instance.WorkingGameData.Quest.CommonQ, commonQuests);

        // A finished tap tutorial means its on-screen pointer is no longer needed after loading.
        if (isScriptedQuestComplete(ScriptedQuestType.Tap))
        {
            tapInstructor.Destroy();
        }
    }

    /// <summary>
    /// Matches by ID rather than position. A saved entry with no matching quest is dropped from the
    /// save list, and i-- keeps the loop on the element that slid into its place. Example: IDs [1,
    /// 4, 2] with no quest 4 remove 4, step back to 1 and then read ID 2.
    /// </summary>
    void LoadQuests(List<QuestSaveData> source, List<QuestBase> target) {
        
        for (int i = 0; i < source.Count; i++)
        {

            QuestBase found = target.Find(item => item.questData.QuestID == source[i].ID);
            if(found == null) {
                source.RemoveAt(i);
                i--;
                continue;
            }
            else{
                found.Load(source[i]);
            }

        }
    }

    #endregion

    #region Listeners

    /// <summary>
    /// Only non-direct quests appear in the missions window, with a red alert if the window is not
    /// open. Every activated quest then goes to an active list; any type other than Common counts
    /// as scripted.
    /// </summary>
    void OnQuestActive(QuestBase quest)
    {
        if (!quest.questData.isDirect) {
            missionsWindow.AddQuest(quest);
            if (!missionsWindow.gameObject.activeInHierarchy)
            {
                newQuestsNotif.Show(Notif.AlretType.Red);
            }
        }

        if (quest.questData.questType == QuestType.Common)
        {
            activeCQ.Add(quest);
        }else{
            activeSQ.Add(quest);
        }

    }


    /// <summary>
    /// Losing a common quest starts a new assignment pass, so the freed slot is refilled on a later
    /// frame.
    /// </summary>
    void OnQuestRemoved(QuestBase quest)
    {
        if (!quest.questData.isDirect) {
            missionsWindow.RemoveQuest(quest);
        }

        if (quest.questData.questType == QuestType.Common)
        {
            if (activeCQ.Contains(quest))
            {
                activeCQ.Remove(quest);
            }
            AssignCommonQuests();
        }
        else {
            if (activeSQ.Contains(quest)) {
                activeSQ.Remove(quest);
            }
        }
    }

    #endregion

    #region Scripted Quest Logic

    /// <summary>
    /// Casts the enum to int and matches QuestID, so ScriptedQuestType values must equal config
    /// IDs. If the quest is missing, as when the lists were never populated, it logs a warning and
    /// reports false.
    /// </summary>
    public bool isScriptedQuestComplete(ScriptedQuestType type) {
        QuestBase found = scriptedQuests.Find(q => q.questData.QuestID == (int)type);
        if (found == null)
        {
            Debug.LogWarning("Quest type : " + type.ToString() + " is null");
            return false;
        }

        return found.Completed;
    }

    public bool isScriptedQuestActiveOrComplete(ScriptedQuestType type) {
        QuestBase found = scriptedQuests.Find(q => q.questData.QuestID == (int)type);
        if (found == null)
        {
            Debug.LogWarning("Quest type : " + type.ToString() + " is null");
            return false;
        }

        if(found.Completed) {
            return true;
        }

        return found.CurrentState == QuestState.Active;
    }

    #endregion

    #region Common Quest Logic

    /// <summary>
    /// Runs on every distance-level change and does nothing while any scripted quest is active. The
    /// gate passes when research level is above 0 or the distance level has reached
    /// distanceForCommonQuests.
    /// </summary>
    void CheckForCommonQuests()
    {

        if (activeSQ.Count == 0)
        {

            if ((int)Singleton<ResearchHandler>.Instance.ResearchLevel <= 0 && (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel < distanceForCommonQuests)
            {
                return;
            }
            
                // Unhooks itself once the gate opens, so the check runs only once a session.
                Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent -= CheckForCommonQuests;

            _readyForCQ = true;

            newQuestsBtn.SetActive(true);

            AssignCommonQuests();

            Singleton<SaveManager>.Instance.SaveData(true);
        }
    }

    /// <summary>
    /// Each call starts a separate coroutine, so a level gate and a discard can both be filling
    /// slots.
    /// </summary>
    public void AssignCommonQuests() {
        StartCoroutine(CQAssignmentCoroutine());
    }

    /// <summary>
    /// Waits for the end of the frame, then draws random indices; Random.Range with ints excludes
    /// the upper bound. A pick is rejected if it, or a quest of the same class, is already active,
    /// and rejected picks retry within the same frame. The loop ends only when OnQuestActive has
    /// grown activeCQ to maxQuestSlots.
    /// </summary>
    IEnumerator CQAssignmentCoroutine() {
        WaitForEndOfFrame eof = new WaitForEndOfFrame();

        yield return eof;

        while (activeCQ.Count < maxQuestSlots) {


            QuestBase quest = commonQuests[Random.Range(0, commonQuests.Count)];


            if (!activeCQ.Contains(quest) && activeCQ.Find(item => item.GetType() == quest.GetType()) == null)
            {
                quest.SetState(QuestState.Intro);
                yield return eof;   
            }

        }

    }


    #endregion

    #region UI

    /// <summary>
    /// When offline, a no-internet popup appears and the window stays closed; otherwise the alert
    /// is cleared before the window opens.
    /// </summary>
    public void ShowQuestWindow() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Singleton<PopUpManager>.Instance.ShowNoInternet();
            return;
        }

        newQuestsNotif.Show(Notif.AlretType.None);
        missionsWindow.Show();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QuestEvent:AssignmentWindowOpened");
    }

    #endregion

    /// <summary>
    /// Walks backwards because a discard can remove the quest from this same list through
    /// OnQuestRemoved, and going down keeps the unvisited indices valid.
    /// </summary>
    public void ClearActiveQuests() {
        for (int i = activeSQ.Count - 1; i >= 0; i--)
        {
            activeSQ[i].SetState(QuestState.Discarded);
        }

        for (int i = activeCQ.Count - 1; i >= 0; i--)
        {
            activeCQ[i].SetState(QuestState.Discarded);
        }
    }

    

    /// <summary>
    /// Completes only the quests currently in activeCQ, not the whole common pool.
    /// </summary>
    public void CompleteCommonQuests() {
        for (int i = 0; i < activeCQ.Count; i++)
        {
            activeCQ[i].SetState(QuestState.Completed);
        }
    }
}
