/*
 * Handles the research reset and its data reward. PerformResearch records analytics, pauses the
 * game, stamps server and play time, computes the reward from the distance reached and raises the
 * research level. It then starts a reverse warp: the white-out callback wipes gold, ships,
 * abilities and active quests, and the fade-complete callbacks unpause, reset and save the game
 * and grant the reward. PerformAdvancedResearch spends crystals to grant the reward without a
 * reset. The level and last-research times persist through Save and Load, and level changes notify
 * listeners.
 */
using System;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;


public class ResearchHandler : Singleton<ResearchHandler>, ISaveable {

    public delegate void ResearchedPerformed();

    

    /// <summary>
    /// Polled in Update: setting it true runs ShowResearchEffect once on the next frame, without
    /// the level increment or pause that PerformResearch does.
    /// </summary>
    public bool toPerformResearch = false;
    public ResearchConfig Config;

    public ResearchedPerformed OnResearchPerformedEvent;
    public ResearchedPerformed OnResearchLevelChangedEvent;
    public ResearchedPerformed OnResearchFinishedEvent;

    /// <summary>
    /// ObscuredInt from the CodeStage anti-cheat package keeps the value encoded in memory and
    /// converts back by cast.
    /// </summary>
    ObscuredInt _researchLevel;
    /// <summary>
    /// Raises the change event on every assignment, including the one in Load and each increment,
    /// even if the value is unchanged.
    /// </summary>
    public ObscuredInt ResearchLevel { get => _researchLevel; set {
            _researchLevel = value;
            if (OnResearchLevelChangedEvent != null)
                OnResearchLevelChangedEvent.Invoke();
        }
    }

    /// <summary>
    /// Holds the server timestamp of the last research, not a span; PerformResearch subtracts it
    /// from the current server time.
    /// </summary>
    public DateTime TimeSinceLastResearch;
    public double LastResearchGameTime;
    /// <summary>
    /// Set by CalculateDataPoints and read then zeroed by GiveData, so the calculation must run
    /// before any GiveData.
    /// </summary>
    ObscuredDouble DataGained;

    public void Init() {
        toPerformResearch = false;
    }

    public void Load() {
        // Assigning through the property also fires OnResearchLevelChangedEvent during load.
        ResearchLevel = (ObscuredInt) Singleton<SaveManager>.Instance.WorkingGameData.Research.lvl;
        // DateTime.TryParse reads the sortable string written in Save under any culture. A string it
        // cannot parse, such as an older one saved under another culture, gives DateTime.MinValue.
        DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.Research.LastResearchTime, out TimeSinceLastResearch);
        LastResearchGameTime = Singleton<SaveManager>.Instance.WorkingGameData.Research.LastResearchGameTime;
    }

    public void Save() {
        Singleton<SaveManager>.Instance.WorkingGameData.Research.lvl = (int)ResearchLevel;
        // The "s" format stores local date and time to the second with no time-zone offset.
        Singleton<SaveManager>.Instance.WorkingGameData.Research.LastResearchTime = TimeSinceLastResearch.ToString("s");
        Singleton<SaveManager>.Instance.WorkingGameData.Research.LastResearchGameTime = LastResearchGameTime;
    }


    void Update() {
        if (toPerformResearch) {
            ShowResearchEffect();
            toPerformResearch = false;
        }
    }


    /// <summary>
    /// Refused while warping. The analytics use the level before the increment plus one, so the
    /// first research at level 0 reports Timeline_1.
    /// </summary>
    public void PerformResearch() {

        if (Singleton<GameManager>.Instance.WarpDriveObj.isWarping)
        {
            Debug.Log("Cannot perform research when warp drive is on");
            return;
        }

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_RESEARCH);

        #region Analytics

        // Computed before the timestamp is overwritten, so it measures the gap since the previous
        // research.
        TimeSpan timeSpan = Singleton<TimeManager>.Instance.ServerTime.Subtract(TimeSinceLastResearch);

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TimeTravelEvent:Timeline_" + ((int)ResearchLevel + 1) + ":TimeBetweenResearch", (float)(timeSpan.TotalSeconds));
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TimeTravelEvent:Timeline_" + ((int)ResearchLevel + 1) + ":Distance", (float)(int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TimeTravelEvent:Timeline_" + ((int)ResearchLevel + 1) + ":FleetLevels", (float)Singleton<FleetManager>.Instance.CumulativeLevels);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TimeTravelEvent:Timeline_" + ((int)ResearchLevel + 1) + ":LastFleetUnlocked", (float)Singleton<FleetManager>.Instance.highestShipIndex);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TimeTravelEvent:Timeline_" + ((int)ResearchLevel + 1) + ":PlayerShipLevel", (float)(int)Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel);
        if ((int)ResearchLevel == 0)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent:First_TimeTravel");
        }

        #endregion

        // Lifted in Perform_PostResearch once the warp fade completes.
        Singleton<GameManager>.Instance.RequestPause(this);

        TimeSinceLastResearch = Singleton<TimeManager>.Instance.ServerTime;
        LastResearchGameTime = (double)Singleton<TimeManager>.Instance.TotalPlayTime;

        // Runs now, before the white-out resets enemy progress, so the reward reflects the
        // distance reached.
        CalculateDataPoints();

        IncrementResearchLevel();
        ShowResearchEffect();
        if (OnResearchPerformedEvent != null)
            OnResearchPerformedEvent.Invoke();
    }

    /// <summary>
    /// Either a Crystals.Hidden balance that covers the cost or isForced lets it through. No reset
    /// takes place; the reward comes from the current distance.
    /// </summary>
    public void PerformAdvancedResearch(bool isForced = false)
    {
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_TAB_SHIP);

        if (Singleton<CurrencyManager>.Instance.Crystals.Hidden >= (double)Config.AdvancedResearchCrystalCost || isForced)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("CrystalSpendEvent:Advanced_Research");

            // Must precede GiveData, which reads DataGained and then zeroes it.
            CalculateDataPoints();
            Singleton<CurrencyManager>.Instance.Crystals.Decrement((double)Config.AdvancedResearchCrystalCost);

            GiveData();

            if (OnResearchFinishedEvent != null)
                OnResearchFinishedEvent.Invoke();

        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
        }
    }

    /// <summary>
    /// A timed variant: it hides the UI, blacks out the background, plays the ship effect and
    /// pauses. It then waits the effect's duration plus 2 seconds (a 3-second effect waits 5),
    /// restores everything, charges crystals and grants the data.
    /// </summary>
    IEnumerator AdvancedResearch()
    {
        Singleton<UIManager>.Instance.HideInGameUI(true);
        Singleton<BGManager>.Instance.StartIntroScroll();
        Singleton<BGManager>.Instance.BeginSuperBlackOut();
        Singleton<GameManager>.Instance.WarpDriveObj.stars.SetActive(false);

        Singleton<GameManager>.Instance.PlayerShipObject.AdvancedResearchEffect.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.PlayerShipObject.AdvancedResearchEffect.Play(true);
        Singleton<GameManager>.Instance.PlayerShipObject.DeActivateShip();

        Singleton<GameManager>.Instance.RequestPause(this);

        WaitForSeconds wait = new WaitForSeconds(Singleton<GameManager>.Instance.PlayerShipObject.AdvancedResearchEffect.main.duration + 2f);

        yield return wait;

        Singleton<GameManager>.Instance.PlayerShipObject.AdvancedResearchEffect.Stop(true);
        Singleton<GameManager>.Instance.PlayerShipObject.AdvancedResearchEffect.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.PlayerShipObject.ReActivateShip();

        Singleton<BGManager>.Instance.ResetBG();
        Singleton<BGManager>.Instance.StartAll();
        Singleton<BGManager>.Instance.EndBlackOut();

        Singleton<GameManager>.Instance.StopPausing(this);

        Singleton<UIManager>.Instance.ShowInGameUI();

        Singleton<CurrencyManager>.Instance.Crystals.Decrement((double)Config.AdvancedResearchCrystalCost);

        if (OnResearchFinishedEvent != null)
            OnResearchFinishedEvent.Invoke();

        GiveData();
    }

    /// <summary>
    /// Callbacks are registered before BeginReverseWarp starts the sequence. GiveData is registered
    /// after Perform_PostResearch in the fade-complete set.
    /// </summary>
    public void ShowResearchEffect() {
        Singleton<GameManager>.Instance.WarpDriveObj.RegisterWhiteOutEvents(Perform_PreResearch);
        Singleton<GameManager>.Instance.WarpDriveObj.RegisterFadeCompleteEvents(Perform_PostResearch, GiveData);
        Singleton<GameManager>.Instance.WarpDriveObj.BeginReverseWarp();

        Singleton<EnemyShipManager>.Instance.ForceDestroyEnemy();
        Singleton<QTEManager>.Instance.DestroyQTEs();
    }

    /// <summary>
    /// Runs at white-out: it zeroes visible, hidden and idle gold, resets the player ship, enemies,
    /// fleet and abilities, discards active quests and rebuilds the distance markers.
    /// </summary>
    public void Perform_PreResearch() {
        Singleton<CurrencyManager>.Instance.Gold.Visual = 0d;
        Singleton<CurrencyManager>.Instance.Gold.SetHidden(0d);
        Singleton<CurrencyManager>.Instance.DiscardAllIdleGold();
        Singleton<GameManager>.Instance.PlayerShipObject.Perform_PreResearch(); 
        Singleton<EnemyShipManager>.Instance.Perform_PreResearch();
        Singleton<FleetManager>.Instance.Perform_PreResearch();
        Singleton<AbilityManager>.Instance.PerformResearch();
        Singleton<QuestManager>.Instance.ClearActiveQuests();
        Singleton<UIManager>.Instance.distanceMeter.CreateMarkers();
    }

    /// <summary>
    /// Zeroing at the end means a second call grants nothing until CalculateDataPoints runs again.
    /// </summary>
    void GiveData() {
        Singleton<TechnologyHandler>.Instance.techWindow.dataExplosion.StartCoinsParticle((double)DataGained);
        // On the PerformResearch path the level is already incremented here, so this Timeline
        // number matches the earlier "+ 1" events.
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("DataGainedEvent:Timeline_" + ResearchLevel, (float)(double)DataGained);
        Singleton<UIManager>.Instance.feedbackHandler.ShowFeedback(FeedbackType.DataReward, ((double)DataGained).DoubleToFormattedString());
        DataGained = 0d;
    }

    /// <summary>
    /// Unpauses first, and saves last, after ResetGame, so the stored state is the reset one.
    /// </summary>
    public void Perform_PostResearch() {
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<GameManager>.Instance.PlayerShipObject.Perform_PostResearch();
        Singleton<EnemyShipManager>.Instance.Perform_PostResearch();
        Singleton<GameManager>.Instance.ResetGame();

        if (OnResearchFinishedEvent != null)
            OnResearchFinishedEvent.Invoke();

        Singleton<SaveManager>.Instance.SaveData(true);
    }

    public void IncrementResearchLevel() {
        ResearchLevel++;
    }

    #region Data Points

    /// <summary>
    /// Counts the levels of every galaxy before the current one plus the boss index inside it.
    /// Example: galaxies of 10 levels, current galaxy 3 and boss index 4 give 10 + 10 + 4 = 24. A
    /// galaxy level of 0 never matches, so every galaxy's levels are added.
    /// </summary>
    [Button("Current Data Point", ButtonSizes.Large)]
    public double CalculateDataPoints() {

        int enemyCount = 0;
        int currentgalaxyLevel = Singleton<EnemyShipManager>.Instance.LevelData.GetGalaxyLevel(Singleton<EnemyShipManager>.Instance.LevelData.AreaLevel);
        int boss_index = Singleton<EnemyShipManager>.Instance.LevelData.GetBossIndex(Singleton<EnemyShipManager>.Instance.LevelData.AreaLevel);
        
        for (int i = 0; i < Singleton<EnemyShipManager>.Instance.LevelData.totalGalaxies; i++)
        {
            if(i == currentgalaxyLevel - 1) {
                enemyCount += boss_index;
                break;
            }
            enemyCount += Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels;
        }

        DataGained = GetDataForEnemies(enemyCount);

        Debug.Log("Area Level : " + Singleton<EnemyShipManager>.Instance.LevelData.AreaLevel + " Boss Index : " + boss_index);
        Debug.Log("Galaxy Level : " + currentgalaxyLevel + " Data Gained : " + ((double)DataGained).DoubleToFormattedString());

        return DataGained;

    }

    /// <summary>
    /// A negative count returns 1 with no multipliers. Otherwise floor(count^coefficient) times the
    /// base payout, raised to at least 1, is scaled by the sum of both payout multipliers and
    /// rounded up. Example: 24 enemies, coefficient 0.5 (floor 4.89 = 4), base 10 and multipliers 1
    /// + 0.5 give 60.
    /// </summary>
    public double GetDataForEnemies(int enemyCount) {

        if (enemyCount < 0)
        {
            return 1;
        }

        double forEnemies = 0;
        forEnemies = Math.Floor(Math.Pow(enemyCount, Config.DataCoefficient));

        double val = Config.BaseDataPayout * forEnemies;
        double test = Math.Max(1, val);

        double payout = test * (Singleton<GameManager>.Instance.Variables.CreditPayoutMultiplier.Value + Singleton<GameManager>.Instance.Variables.PremiumCreditPayoutMultiplier.Value);
        double ceiled = Math.Ceiling(payout);

        return ceiled;
    }

    /// <summary>
    /// Inspector check for TestAreaLevel with its own formula. It counts galaxies from
    /// MinimumResearchGalaxyLevel, and only when above it, then sums ceil(coefficient^i) for i from
    /// the count down to 0 with no multipliers. Example: count 2, coefficient 2 gives 4 + 2 + 1 =
    /// 7. It only logs and leaves DataGained untouched.
    /// </summary>
    [Button("Test Data Point", ButtonSizes.Large)]
    void TestDataPoints() {

        int enemyCount = 0;
        int galaxyLevel = Singleton<EnemyShipManager>.Instance.LevelData.GetGalaxyLevel(TestAreaLevel);
        int boss_index = Singleton<EnemyShipManager>.Instance.LevelData.GetBossIndex(TestAreaLevel);

        if (galaxyLevel > Config.MinimumResearchGalaxyLevel)
        {
            for (int i = Config.MinimumResearchGalaxyLevel; i < Singleton<EnemyShipManager>.Instance.LevelData.totalGalaxies; i++)
            {
                if (i == galaxyLevel - 1)
                {
                    enemyCount += boss_index;
                    break;
                }
                enemyCount += Singleton<EnemyShipManager>.Instance.Config.Galaxies[i].Levels;
            }
        }

        double sum = 0;

        for (int i = enemyCount; i >= 0; i--)
        {
            sum += Math.Ceiling(Math.Pow(Config.DataCoefficient, i));
        }

        double val = Config.BaseDataPayout * sum;
        double test = Math.Max(1, val);
        double ceiled = Math.Ceiling(test);

        Debug.Log("Area Level : " + TestAreaLevel + " Boss Index : " + boss_index);
        Debug.Log("Galaxy Level : " + galaxyLevel + " Data Gained : " + ceiled.DoubleToFormattedString());
    }

    /// <summary>
    /// Odin hides this field while playing; only TestDataPoints reads it.
    /// </summary>
    [HideInPlayMode]
    public int TestAreaLevel;

    #endregion
}
