using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Root of the Base scene. It starts the login, and once the login hands over the remote config it
/// initialises and loads every manager, then sets the game going. It also owns the pause
/// bookkeeping, the UI state, the quality choice and the live global multipliers.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public delegate void PauseStateChanged();

    /// <summary>
    /// Raised when the first requester pauses the game, and when the last one lets go.
    /// </summary>
    public PauseStateChanged GamePauseEvent;
    public PauseStateChanged GameUnPauseEvent;

    public ConstantsConfig Constants;
    public PlayerShip PlayerShipObject;
    public WarpDrive WarpDriveObj;
    [SerializeField] private OfferHandler offerHandler;
    [SerializeField] private ResearchStrip researchStrip;
    [SerializeField] private TipsHandler tipsHandler;

    /// <summary>
    /// Number of sectors with their own art; galaxies past it reuse them in turn.
    /// </summary>
    public int MaxSectors = 1;
    public QualityMode gameQuality;
    public ActualUIState GameUIState;

    /// <summary>
    /// Created with the component, so objects that subscribe in their Awake find it.
    /// </summary>
    public GameVariables Variables = new GameVariables();

    private List<object> pausingObjects = new List<object>();
    private bool gameStarted;

    public bool IsPaused
    {
        get { return pausingObjects.Count > 0; }
    }

    private void Awake()
    {
        Variables.Seed(Constants);
        // The splash scene's benchmark stores the quality; 0 (Null) means it never ran.
        gameQuality = (QualityMode)ObscuredPrefs.GetInt("Quality", 0);
    }

    private void Start()
    {
        // The loading screen's tips rotate while the login and the load run.
        tipsHandler.ShowRandomTip();
        // The login ends in StartInit, with the remote config online or an empty one offline.
        Singleton<LoginHandler>.Instance.Init();
    }

    #region Init

    public void StartInit(string configData)
    {
        StartCoroutine(InitWhenTimeIsSet(configData));
    }

    /// <summary>
    /// Loads read the server clock (cooldowns, expeditions, gifts, daily login, offline gold), so
    /// nothing runs until it is set. Offline it is already set from the device clock.
    /// </summary>
    private IEnumerator InitWhenTimeIsSet(string configData)
    {
        TimeManager time = Singleton<TimeManager>.Instance;
        while (!time.IsTimeSet && !time.IsOfflineTimeSet)
        {
            yield return null;
        }

        SaveManager save = Singleton<SaveManager>.Instance;
        // Quests and expeditions save as they load; a save now would write half-loaded state
        // and stamp LastSaveTime before the offline gold is worked out.
        save.StopSaving = true;

        // Configs first: every Init below builds from them.
        ApplyRemoteConfig(configData);
        Variables.QTESpawnRate.SetBase(Singleton<QTEManager>.Instance.Config.QTESpawnRate);
        save.Init();

        Singleton<AudioManager>.Instance.Init();
        Singleton<AnalyticsHandler>.Instance.Init();
        Singleton<AdsManager>.Instance.Init();
        Singleton<EvmeVanManager>.Instance.Init();
        // Before CurrencyManager.Init, whose gold listens to the enemy level.
        Singleton<EnemyShipManager>.Instance.Init();
        PlayerShipObject.Init();
        Singleton<CurrencyManager>.Instance.Init();
        Singleton<FleetManager>.Instance.Init();
        Singleton<AbilityManager>.Instance.Init();
        Singleton<ExpeditionManager>.Instance.Init();
        Singleton<TechnologyHandler>.Instance.Init();
        Singleton<ResearchHandler>.Instance.Init();
        // Before the shop builds its pack boxes, which show the IAP rewards.
        Singleton<PurchaseManager>.Instance.Init();
        Singleton<ShopManager>.Instance.Init();
        // The scripted quests take fleet ships, the laser, the first captain and expedition and
        // the gold shipment item, so those managers come first.
        Singleton<QuestManager>.Instance.Init();
        Singleton<AchievementManager>.Instance.Init();
        Singleton<QTEManager>.Instance.Init();
        Singleton<NotificationHandler>.Instance.Init();
        Singleton<EventManager>.Instance.Init();
        Singleton<UIManager>.Instance.starMapHandler.Init();
        // After PlayerShip.Init (portraits) and SaveManager.Init (the intro reads comicDone).
        Singleton<UIManager>.Instance.Init();

        Singleton<TimeManager>.Instance.Load();
        Singleton<AudioManager>.Instance.Load();
        Singleton<ResearchHandler>.Instance.Load();
        Singleton<EnemyShipManager>.Instance.Load();
        Singleton<CurrencyManager>.Instance.Load();
        // Technologies unlock by galaxy and reapply their bonuses, which the ship stats read.
        Singleton<TechnologyHandler>.Instance.Load();
        PlayerShipObject.Load();
        Singleton<FleetManager>.Instance.Load();
        Singleton<AbilityManager>.Instance.Load();
        Singleton<ExpeditionManager>.Instance.Load();
        Singleton<ShopManager>.Instance.Load();
        Singleton<AchievementManager>.Instance.Load();
        // Quest states check the levels and unlocks loaded above and point at the bottom panel.
        Singleton<QuestManager>.Instance.Load();
        Singleton<QTEManager>.Instance.Load();
        // Its Init moves the loaded last login up to today, so it runs after Load.
        Singleton<DailyLoginHandler>.Instance.Load();
        Singleton<DailyLoginHandler>.Instance.Init();
        Singleton<NotificationHandler>.Instance.Load();
        Singleton<EventManager>.Instance.Load();
        Singleton<AnalyticsHandler>.Instance.Load();
        // The star map strips, distance meter and badges read every manager loaded above.
        Singleton<UIManager>.Instance.Load();
        Singleton<PopUpManager>.Instance.Load();
        researchStrip.Init();
        offerHandler.Init(Singleton<ShopManager>.Instance.adsRemoved);

        Singleton<FleetManager>.Instance.SpawnUnlockedShips();
        Singleton<CurrencyManager>.Instance.CalculateOfflineGoldFromGameStart();
        Singleton<EnemyShipManager>.Instance.CheckForDailyBoss();
        save.StopSaving = false;
        save.StartAutoSave();
        Singleton<FairyManager>.Instance.Init();
        Singleton<SimulationManager>.Instance.Init();

        // A new player reaches StartGame through the intro and the star map.
        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.Tap))
        {
            StartGame();
        }
        tipsHandler.StopTips();
    }

    /// <summary>
    /// configData maps each config's type name to the node its UpdateValues reads, e.g.
    /// {"ShopConfig": {"goldShipmentMul": 2}}. Configs without a node keep their values.
    /// </summary>
    private void ApplyRemoteConfig(string configData)
    {
        if (string.IsNullOrEmpty(configData))
            return;

        JSONNode config = JSON.Parse(configData);
        if (HasNode(config, "AbilityConfig")) Singleton<AbilityManager>.Instance.Config.UpdateValues(config["AbilityConfig"]);
        if (HasNode(config, "EnemyConfig")) Singleton<EnemyShipManager>.Instance.Config.UpdateValues(config["EnemyConfig"]);
        if (HasNode(config, "ExpeditionConfig")) Singleton<ExpeditionManager>.Instance.Config.UpdateValues(config["ExpeditionConfig"]);
        if (HasNode(config, "FleetShipConfig")) Singleton<FleetManager>.Instance.Config.UpdateValues(config["FleetShipConfig"]);
        if (HasNode(config, "IAPConfig")) Singleton<PurchaseManager>.Instance.Config.UpdateValues(config["IAPConfig"]);
        if (HasNode(config, "IdleGoldConfig")) Singleton<CurrencyManager>.Instance.Config.UpdateValues(config["IdleGoldConfig"]);
        if (HasNode(config, "PlayerShipConfig")) PlayerShipObject.Config.UpdateValues(config["PlayerShipConfig"]);
        if (HasNode(config, "ResearchConfig")) Singleton<ResearchHandler>.Instance.Config.UpdateValues(config["ResearchConfig"]);
        if (HasNode(config, "ShopConfig")) Singleton<ShopManager>.Instance.Config.UpdateValues(config["ShopConfig"]);
        if (HasNode(config, "TechnologyConfig")) Singleton<TechnologyHandler>.Instance.Config.UpdateValues(config["TechnologyConfig"]);
    }

    private static bool HasNode(JSONNode config, string key)
    {
        return config[key] != null && config[key].Count > 0;
    }

    /// <summary>
    /// Brings the player ship in and starts the enemies. Runs once: later star map closes during
    /// the first quest do not start a second game.
    /// </summary>
    public void StartGame()
    {
        if (gameStarted)
            return;
        gameStarted = true;

        GameUIState = ActualUIState.InGame;
        Singleton<UIManager>.Instance.introManager.Hide();
        PlayerShipObject.Spawn();
        Singleton<EnemyShipManager>.Instance.StartSpawn();
    }

    /// <summary>
    /// The rest of a research reset, after the fade: the warp left the ship deactivated, so it
    /// takes taps, floats and shows the HUD again.
    /// </summary>
    public void ResetGame()
    {
        PlayerShipObject.onGetInComplete();
        Singleton<FleetManager>.Instance.Perform_PostResearch();
    }

    #endregion

    #region Save

    /// <summary>
    /// Each part writes itself into SaveManager.WorkingGameData.
    /// </summary>
    public void Save()
    {
        Singleton<AudioManager>.Instance.Save();
        Singleton<TimeManager>.Instance.Save();
        Singleton<CurrencyManager>.Instance.Save();
        Singleton<ResearchHandler>.Instance.Save();
        Singleton<EnemyShipManager>.Instance.Save();
        PlayerShipObject.Save();
        Singleton<FleetManager>.Instance.Save();
        Singleton<AbilityManager>.Instance.Save();
        Singleton<TechnologyHandler>.Instance.Save();
        Singleton<ExpeditionManager>.Instance.Save();
        Singleton<ShopManager>.Instance.Save();
        Singleton<AchievementManager>.Instance.Save();
        Singleton<QuestManager>.Instance.Save();
        Singleton<QTEManager>.Instance.Save();
        Singleton<DailyLoginHandler>.Instance.Save();
        Singleton<NotificationHandler>.Instance.Save();
        Singleton<EventManager>.Instance.Save();
        Singleton<PopUpManager>.Instance.Save();
        offerHandler.Save();
    }

    #endregion

    #region Pause

    /// <summary>
    /// The game stays paused while any requester holds a request; a second request from the same
    /// requester counts once.
    /// </summary>
    public void RequestPause(object requester)
    {
        if (pausingObjects.Contains(requester))
            return;

        pausingObjects.Add(requester);
        if (pausingObjects.Count == 1 && GamePauseEvent != null)
            GamePauseEvent();
    }

    public void StopPausing(object requester)
    {
        if (!pausingObjects.Remove(requester))
            return;

        if (pausingObjects.Count == 0 && GameUnPauseEvent != null)
            GameUnPauseEvent();
    }

    public void PrintPausingObjects()
    {
        Debug.Log("Pausing objects: " + pausingObjects.Count);
        for (int i = 0; i < pausingObjects.Count; i++)
        {
            Debug.Log(pausingObjects[i]);
        }
    }

    #endregion

    #region Display

    /// <summary>
    /// Full-screen windows cover the play field, so the player ship is hidden behind them.
    /// </summary>
    public void DisableGameElements()
    {
        PlayerShipObject.Hide();
    }

    public void EnableGameElements()
    {
        PlayerShipObject.Show();
    }

    /// <summary>
    /// Kept under "Quality" like the benchmark's result; parts and backgrounds read it as they
    /// load.
    /// </summary>
    public void ChangeQuality(QualityMode quality)
    {
        gameQuality = quality;
        ObscuredPrefs.SetInt("Quality", (int)quality);
    }

    #endregion
}
