/*
 * Runs the life of the single active enemy: it picks the enemy's type for each level, sets its
 * health, applies damage, destroys it, pays rewards and spawns the next one. Control cycles from
 * SpawnEnemyShip through TakeDamage and DestroyCurrentShip to the DestroyAtEndOfFrame and
 * WaitForCurrentShipToDespawn coroutines, and then back to SpawnNextShip. Those coroutines wait on
 * EnemyShipObject.HasSpawned and on the game pause state. DetermineShipType and SetNewHP set
 * CurrentEnemyType, IsSwarm, health and the boss timer before each spawn, and the damage, reward
 * and save code reads them. Retreats, golden and daily boss switches and level jumps clear the
 * current enemy before a respawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// As a singleton and ISaveable, it writes its level, boss and daily boss state into SaveManager's
/// working data and PlayerPrefs in Save, and reads it back in Load.
/// </summary>
public class EnemyShipManager : Singleton<EnemyShipManager>, ISaveable
{
    #region Delegates

    /// <summary>
    /// Raised from DestroyAtEndOfFrame with the type of the enemy that was just killed.
    /// </summary>
    public delegate void OnEnemyTypeKilled(EnemyType type);

    public delegate void EnemyEvent();

    #endregion

    #region Inspector Variables

    [TabGroup("Enemy Properties")]
    public EnemyConfig Config;

    [TabGroup("Enemy Properties")] public Transform joiningSpark_up;

    [TabGroup("Enemy Properties")] public Transform joiningSpark_down;

    

    [TabGroup("Enemy Properties"), SerializeField]
    GameObject EnemyExplosionVFX;

    [TabGroup("Enemy Properties"), SerializeField]
    GameObject BossExplosionVFX;

    [TabGroup("Enemy Properties"), SerializeField]
    float DelayBetweenTwoShipSpawns;

    [TabGroup("Enemy Properties"), SerializeField]
    AttackTimeline AttackTimelineObject; //set up the timeline of attacks by enemy boss fight

    #endregion

    [TabGroup("Enemy Properties")] public EnemyShip EnemyShipObject;

    /// <summary>
    /// SpawnEnemyShip picks one entry at random for each swarm spawn, so the list must hold at
    /// least one prefab whenever a Normal enemy spawns.
    /// </summary>
    public List<Transform> SwarmPrefabs; //list of swarm ship collection prefabs

    public Swarm ActiveSwarm; //the reference to the swarm object attached to this swarm prefab

    /// <summary>
    /// DetermineShipGroup sets this to true for Normal enemies and for forced swarms, and to false
    /// for golden and boss types. CurrentHealth reads from the active swarm while it is true.
    /// </summary>
    public bool IsSwarm; //true if we are spawning a swarm ship instead of a enemy ship

    /// <summary>
    /// -1 means no enemy has spawned yet. SpawnEnemyShip compares it with the new sector to detect
    /// a sector change, so the first spawn never counts as a galaxy unlock.
    /// </summary>
    private int currentSector = -1;

    public Sprite dataIcon;

    public ObscuredDouble MaximumHealth;
    private ObscuredDouble _currentHealth;

    /// <summary>
    /// In swarm mode health is the swarm's remaining HP, or 0 when no swarm is active. The setter
    /// ignores writes in that mode, so assignments such as CurrentHealth = 0 only affect single
    /// ships.
    /// </summary>
    public ObscuredDouble CurrentHealth
    {
        get
        {
            if (!IsSwarm) return _currentHealth;

            return ActiveSwarm == null ? (ObscuredDouble) 0d : ActiveSwarm.RemainingHP;
        }

        private set
        {
            if (!IsSwarm) _currentHealth = value;
        }
    }

    #region Properties

    public float ShipDelay
    {
        get { return DelayBetweenTwoShipSpawns; }
    }

    /// <summary>
    /// GetDailyBossReward wraps NumberOfDaysInARow modulo 7 after each reward, so the rewards list
    /// is read at streak indices 0 to 6.
    /// </summary>
    public int DailyBossRewardAmount
    {
        get { return (int)Config.dailyRewards[NumberOfDaysInARow].val; }
    }

    /// <summary>
    /// Golden enemies are not bosses here. The three listed types also get the boss damage
    /// multiplier and the boss health reduction.
    /// </summary>
    public bool IsBossEnemy => CurrentEnemyType == EnemyType.MiniBoss ||
                               CurrentEnemyType == EnemyType.MegaBoss ||
                               CurrentEnemyType == EnemyType.DailyBoss;
    #endregion

    #region Events

    public EnemyEvent EnemySpawnEvent;
    public EnemyEvent EnemyDespawnEvent;
    public EnemyEvent EnemyKilledEvent;
    public EnemyEvent FailedToKillBossEvent;
    public EnemyEvent OnCriticalHitEvent;
    public EnemyEvent OnDamageEvent;
    public EnemyEvent OnGalaxyUnlockedEvent;

    public EnemyEvent CinematicTimeEvent;
    public EnemyEvent CinematicCompleteEvent;
    public OnEnemyTypeKilled EnemyTypeKilled;

    #endregion

    public bool isRetreating { get; private set; }

    /// <summary>
    /// Damage is accepted only when the enemy is present, the game is not paused and health is
    /// above zero. At least 0.2 s must also have passed since the spawn, so a hit landing 0.1 s
    /// after the spawn is dropped.
    /// </summary>
    bool canTakeDamage => EnemyShipObject.HasSpawned && !GameManager.Instance.IsPaused &&
                          CurrentHealth > 0 && EnemyShipObject.timeSinceSpawn>0.2f;

    #region Level Variables

    [ReadOnly] public EnemyLevelInfo LevelData;
    /// <summary>
    /// CheckLevel raises this on each level change and never lowers it. Load restores it from the
    /// save.
    /// </summary>
    [ReadOnly] public int HighestDistanceReached;
    [ReadOnly] public int HighestGalaxyReached;

    #endregion

    #region Enemy Data

    [ReadOnly] public EnemyType CurrentEnemyType;

    /// <summary>
    /// While this is true, a boss level spawns a golden or normal enemy instead, kills do not
    /// advance the level, and each kill counts toward EnemiesKilledOnCurrentBoss. DetermineShipType
    /// clears it once a non-boss level is reached.
    /// </summary>
    [ReadOnly] public bool AvoidingBoss;

    /// <summary>
    /// When set, CheckForGoldenEnemy makes every rolled enemy golden. That method does not clear
    /// it.
    /// </summary>
    [ReadOnly] public bool ForcedGoldenEnemySpawn;

    #endregion

    #region Mini Boss Variables

    /// <summary>
    /// Counts consecutive days with a daily boss kill. CheckForDailyBoss resets it to 0 when a day
    /// is skipped.
    /// </summary>
    [ReadOnly] public ObscuredInt NumberOfDaysInARow;

    [ReadOnly] private float TimeSpentOnCurrentBoss;
    [ReadOnly] private int EnemiesKilledOnCurrentBoss;

    #endregion

    #region Boss Timer

    /// <summary>
    /// SetNewHP fills this from EffectiveBossTimer for boss types and zeroes it for other types.
    /// Retreats, field clears and despawns also zero it.
    /// </summary>
    [ReadOnly] private float CurrentBossTimer;
    [ReadOnly] private float MaximumBossTimer;
    /// <summary>
    /// The base boss timer scaled by the research multiplier. For example, a base of 30 s with a
    /// multiplier of 1.5 gives 45 s.
    /// </summary>
    [ReadOnly] public float EffectiveBossTimer;

    #endregion

    /// <summary>
    /// Must run before any spawn or damage. It sets the timer base, hands AreaSize to LevelData
    /// before LevelData.Init, and caches the Shaker that ShowDamageText uses. It then seeds
    /// HighestDistanceReached once before subscribing to level changes.
    /// </summary>
    public void Init()
    {
        MaximumBossTimer = Config.BaseBossTimer;

        LevelData.AreaSize = Config.AreaSize;
        LevelData.Init();

        if (!SimulationManager.Instance.IsSimulated) AttackTimelineObject.Init();

        shaker = EnemyShipObject.GetComponent<Shaker>();
        CheckLevel();
        LevelData.LevelChangedEvent += CheckLevel;
    }

    void CheckLevel()
    {
        if (LevelData.CurrentLevel > HighestDistanceReached) HighestDistanceReached = LevelData.CurrentLevel;
    }

    #region Boss

    /// <summary>
    /// Only mini and mega bosses set AvoidingBoss. A daily boss still retreats, but its boss state
    /// is not marked as avoided.
    /// </summary>
    public void UnableToKillBoss()
    {
        if (CurrentEnemyType == EnemyType.MegaBoss || CurrentEnemyType == EnemyType.MiniBoss) AvoidingBoss = true;

        if (FailedToKillBossEvent != null) FailedToKillBossEvent();

        AudioManager.Instance.PlaySFX(AudioConstants.SFX_BOSS_FLED);
        StartCoroutine(InitiateRetreat());
    }

    /// <summary>
    /// Returns at once if the enemy is already dead. Otherwise it holds a pause from
    /// RequestPause(this) until StopPausing(this), and turns off the collider so no damage lands
    /// meanwhile. It then waits for a live enemy, shows shield-down feedback if the player's shield
    /// is empty, zeroes health and despawns the ship. After the spawn delay it spawns newType; None
    /// falls back to the normal type choice.
    /// </summary>
    IEnumerator InitiateRetreat(EnemyType newType = EnemyType.None)
    {
        if (CurrentHealth <= 0) yield break;

        var wait_for_spawn = new WaitUntil(() => EnemyShipObject.HasSpawned && CurrentHealth > 0);
        var wait_for_shield_effect = new WaitForSeconds(0.5f);
        var spawn_delay = new WaitForSeconds(DelayBetweenTwoShipSpawns);
        var retreat_effect_duration = new WaitForSeconds(0.5f);
        var retreat_result_duration = new WaitForSeconds(0f);

        GameManager.Instance.RequestPause(this);
        CurrentBossTimer = 0;
        isRetreating = true;
        EnemyShipObject.ShipCollider.enabled = false;


        yield return wait_for_spawn;

        if (GameManager.Instance.PlayerShipObject.HealthData.CurrentHealth <= 0)
        {
            UIManager.Instance.feedbackHandler.ShowShieldFeedback(FeedbackBoxType.ShieldDown);
            AudioManager.Instance.StopClip(AudioConstants.SFX_SHIELD_CRITICAL);
            AudioManager.Instance.PlaySFX(AudioConstants.SFX_SHIELD_DOWN);
            yield return wait_for_shield_effect;
        }

        var retreatSuccessful = true;

        CurrentHealth = 0;

        UIManager.Instance.feedbackHandler.ShowFeedbackBox(FeedbackBoxType.RetreatInitiation);
        yield return retreat_effect_duration;
        EnemyShipObject.Despawn(false);

        yield return spawn_delay;

        if (retreatSuccessful)
        {
            UIManager.Instance.feedbackHandler.ShowFeedbackBox(FeedbackBoxType.RetreatSuccess);
            AudioManager.Instance.PlaySFX(AudioConstants.SFX_RETREAT_SUCCESS);
            yield return retreat_result_duration;
        }
        else
        {
            FleetManager.Instance.DeactivateRandomShip();
            AudioManager.Instance.PlaySFX(AudioConstants.SFX_RETREAT_FAILED);
        }

        GameManager.Instance.StopPausing(this);

        SpawnEnemyShip(newType);
        isRetreating = false;
    }

    /// <summary>
    /// With fewer than five unlocked ships this returns success. Otherwise the chance falls with
    /// the enemy's health: at 50% health the coefficient is 0.5 / 5 = 0.1, so a roll in [0, 1.01]
    /// beats it about 90% of the time.
    /// </summary>
    bool AttemptRetreat()
    {
        if (FleetManager.Instance.unlockedShipsCount < 5) return true;

        var healthPercent = (float)(CurrentHealth / MaximumHealth);

        var coefficient = Mathf.Clamp(healthPercent / 5f, 0f, 1f);

        var randomValue = Random.Range(0f, 1.01f);

        return randomValue > coefficient;
    }

    /// <summary>
    /// Level, boss appearance, daily boss HP, streak and date go into the working save data. Time
    /// and kill counts for the current boss go to PlayerPrefs instead.
    /// </summary>
    public void Save()
    {
        SaveManager.Instance.WorkingGameData.Enemy.lvl = LevelData.CurrentLevel;
        SaveManager.Instance.WorkingGameData.Enemy.maxLvl = HighestDistanceReached;
        SaveManager.Instance.WorkingGameData.Enemy.avoidingBoss = AvoidingBoss;
        SaveManager.Instance.WorkingGameData.Enemy.bossPartIds = EnemyShipObject.savedBossPartIndices;
        SaveManager.Instance.WorkingGameData.Enemy.bossSkeleId = EnemyShipObject.savedBossSkeletonIndex;
        SaveManager.Instance.WorkingGameData.Enemy.LastDBossHP = LastDailyBossHP;
        SaveManager.Instance.WorkingGameData.GameSave.DBosses = NumberOfDaysInARow;
        // Only the date part is stored, in the sortable form, and Load parses it back with
        // DateTime.TryParse under any culture.
        SaveManager.Instance.WorkingGameData.GameSave.LastDBossTime = LastDailyBossTime.Date.ToString("s");

        PlayerPrefs.SetFloat("TimeTakenToKillBoss", TimeSpentOnCurrentBoss);
        PlayerPrefs.SetInt("EnemiesKilledOnCurrentBoss", EnemiesKilledOnCurrentBoss);
    }

    /// <summary>
    /// Mirrors Save, and then rebuilds the values that depend on the loaded level: the sector
    /// visuals, HighestGalaxyReached and the galaxy dialogue flags.
    /// </summary>
    public void Load()
    {
        LevelData.SetLevel(SaveManager.Instance.WorkingGameData.Enemy.lvl);
        AvoidingBoss = SaveManager.Instance.WorkingGameData.Enemy.avoidingBoss;
        EnemyShipObject.savedBossPartIndices = SaveManager.Instance.WorkingGameData.Enemy.bossPartIds;
        EnemyShipObject.savedBossSkeletonIndex = SaveManager.Instance.WorkingGameData.Enemy.bossSkeleId;
        LastDailyBossHP = SaveManager.Instance.WorkingGameData.Enemy.LastDBossHP;
        NumberOfDaysInARow = SaveManager.Instance.WorkingGameData.GameSave.DBosses;
        // A saved string that is empty, malformed or saved under another culture gives
        // DateTime.MinValue.
        DateTime.TryParse(SaveManager.Instance.WorkingGameData.GameSave.LastDBossTime, out LastDailyBossTime);
        // Dropping the time part lets CheckForDailyBoss compare whole days.
        LastDailyBossTime = LastDailyBossTime.Date;

        SectorLoader.Instance.SetSector(LevelData.SectorLevel);
        BGManager.Instance.StopAll();

        TimeSpentOnCurrentBoss = PlayerPrefs.GetFloat("TimeTakenToKillBoss", 0);

        EnemiesKilledOnCurrentBoss = PlayerPrefs.GetInt("EnemiesKilledOnCurrentBoss", 0);

        HighestDistanceReached = SaveManager.Instance.WorkingGameData.Enemy.maxLvl;
        // Integer division maps the highest level to a zero-based area. With AreaSize 10, levels
        // 11 to 20 give area 1 and level 21 gives area 2. HighestGalaxyReached is then raised to
        // the current galaxy if that is higher.
        var areaLevelOfHDR = (HighestDistanceReached - 1) / LevelData.AreaSize;
        HighestGalaxyReached = LevelData.GetGalaxyLevel(areaLevelOfHDR);
        if (LevelData.GalaxyLevel > HighestGalaxyReached) HighestGalaxyReached = LevelData.GalaxyLevel;

        SetGalaxyDialogueState();
    }

    /// <summary>
    /// Must precede Perform_PostResearch, which starts spawning. Stopping the pending destroy and
    /// despawn coroutines keeps them from advancing the level or spawning after the reset.
    /// </summary>
    public void Perform_PreResearch()
    {
        gameObject.SetActive(true);
        if (destroyAtEOF != null)
            StopCoroutine(destroyAtEOF);

        if (waitForDespawn != null)
            StopCoroutine(waitForDespawn);

        // The starting level is the floor of the reduction value, so 12.7 gives level 12.
        LevelData.SetLevel(Mathf.FloorToInt(GameManager.Instance.Variables.StartingDistanceReduction.Value));
        AvoidingBoss = false;
        SectorLoader.Instance.SetSector(LevelData.SectorLevel);
        SetGalaxyDialogueState();

        ResetDailyBossHP();

        UIManager.Instance.starMapHandler.RefreshStripStates();
    }

    public void Perform_PostResearch()
    {
        StartSpawn();
    }


    /// <summary>
    /// Runs at the white-out of the sector-clear warp, which ShowSectorClear registers. It
    /// refreshes the dialogue flags, sector visuals, background and distance markers while the
    /// screen is covered.
    /// </summary>
    void ClearSector()
    {
        SetGalaxyDialogueState();
        SectorLoader.Instance.SetSector(LevelData.SectorLevel);
        BGManager.Instance.StartAll();
        UIManager.Instance.distanceMeter.CreateMarkers();
    }

    /// <summary>
    /// In GalaxyDialogues, 0 means a dialogue may still play and 1 means it has played. Past the
    /// last configured galaxy, every flag is set to 1. When replaying below the highest distance,
    /// the flags are set to 1 except indices 1 and 2, which reopen if that highest distance has not
    /// reached the current galaxy's mega boss. Otherwise every flag is reopened.
    /// </summary>
    void SetGalaxyDialogueState()
    {
        var galaxyLevel = LevelData.GalaxyLevel;
        var levelOfCurrentMegaBoss = 0;

        if (galaxyLevel > Config.Galaxies.Count)
        {
            for (var i = 0; i < SaveManager.Instance.WorkingGameData.GalaxyDialogues.Length; i++)
                SaveManager.Instance.WorkingGameData.GalaxyDialogues[i] = 1;
            return;
        }

        // The early return keeps galaxyLevel within Config.Galaxies. For example, galaxies with 3
        // and 4 areas, AreaSize 10 and galaxy level 2 give a mega boss at 30 + 40 = 70.
        for (var index = 0; index < galaxyLevel; index++)
            levelOfCurrentMegaBoss += Config.Galaxies[index].Levels * Config.AreaSize;
        
        Debug.Log("Mega boss at : " + levelOfCurrentMegaBoss);

        if (LevelData.CurrentLevel < HighestDistanceReached)
        {
            Debug.Log("Disabling all dialogues");
            for (var i = 0; i < SaveManager.Instance.WorkingGameData.GalaxyDialogues.Length; i++)
                SaveManager.Instance.WorkingGameData.GalaxyDialogues[i] = 1;

            if (HighestDistanceReached < levelOfCurrentMegaBoss)
            {
                SaveManager.Instance.WorkingGameData.GalaxyDialogues[1] = 0;
                SaveManager.Instance.WorkingGameData.GalaxyDialogues[2] = 0;
            }
        }
        else
        {
            Debug.Log("Enabling all galaxy dialogues");
            for (var i = 0; i < SaveManager.Instance.WorkingGameData.GalaxyDialogues.Length; i++)
                SaveManager.Instance.WorkingGameData.GalaxyDialogues[i] = 0;
        }
    }

    #endregion

    #region Enemy Spawning

    /// <summary>
    /// Hides the boss button first if the starting level is a mini or mega boss level. The normal
    /// spawn path then runs.
    /// </summary>
    public void StartSpawn()
    {
        BGManager.Instance.StartAll();

        var currentEnemy = GetEnemyByLevel(LevelData.CurrentLevel);
        if (currentEnemy == EnemyType.MiniBoss || currentEnemy == EnemyType.MegaBoss)
            UIManager.Instance.topPanel.BossButtonExit();

        SpawnNextShip();
    }

    /// <summary>
    /// The order matters: DetermineShipType sets CurrentEnemyType and IsSwarm, which SetNewHP
    /// reads. The swarm is then spawned with the MaximumHealth that SetNewHP just computed.
    /// </summary>
    void SpawnEnemyShip(EnemyType newType)
    {
        DetermineShipType(newType);

        SetNewHP();

        if (IsSwarm)
        {
            // The integer overload excludes the upper bound, so any index from 0 to Count - 1 can
            // be chosen.
            var swarmIndex = Random.Range(0, SwarmPrefabs.Count); //choose one prefab randomly from the list
            var swarmObj = PoolManager.Pools["Swarm"]
                .Spawn(SwarmPrefabs[swarmIndex]); //spawn the prefab from the pool manager
            ActiveSwarm = swarmObj.GetComponent<Swarm>(); //set the reference to its swarm script
            ActiveSwarm.Spawn(MaximumHealth);
            //if we are spawning a swarm ship, also spawn one compatible swarm prefab in here
        }

        EnemyShipObject.Spawn();

        if (!AvoidingBoss)
            BGManager.Instance.GiveBoost();

        if (currentSector != -1 && currentSector != LevelData.SectorLevel)
        {
            if (LevelData.GalaxyLevel > HighestGalaxyReached) HighestGalaxyReached = LevelData.GalaxyLevel;

            if (OnGalaxyUnlockedEvent != null) OnGalaxyUnlockedEvent();
        }

        currentSector = LevelData.SectorLevel;
    }

    /// <summary>
    /// Also serves as a dialogue-complete handler. Removing itself afterwards makes it fire once
    /// per subscription, and removing a handler that is not subscribed does nothing.
    /// </summary>
    public void SpawnNextShip()
    {
        SpawnEnemyShip(EnemyType.None);
        PopUpManager.Instance.galaxyDialogue.OnDialogueSetComplete -= SpawnNextShip;
    }

    /// <summary>
    /// A type outside the listed cases leaves IsSwarm as it was.
    /// </summary>
    void DetermineShipGroup(bool isSwarmForced = false)
    {
        if (isSwarmForced)
        {
            IsSwarm = true;
            return;
        }

        switch (CurrentEnemyType)
        {
            case EnemyType.Normal:
                IsSwarm = true;
                break;

            case EnemyType.GoldenEnemy:
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                IsSwarm = false;
                break;
        }
    }

    /// <summary>
    /// A forced type skips the level logic and the golden roll. On a boss level that is not
    /// avoided, a MiniBoss is chosen and upgraded to MegaBoss when LevelData.IsMegaBoss is set. An
    /// avoided boss level and any other level both go through the golden roll.
    /// </summary>
    void DetermineShipType(EnemyType forcedType = EnemyType.None)
    {
        if (forcedType != EnemyType.None)
        {
            CurrentEnemyType = forcedType;
            DetermineShipGroup();
            return;
        }

        if (LevelData.IsBoss)
        {
            if (!AvoidingBoss)
            {
                CurrentEnemyType = EnemyType.MiniBoss;
                if (LevelData.IsMegaBoss)
                {
                    CurrentEnemyType = EnemyType.MegaBoss;
                }
            }
            else
            {
                CheckForGoldenEnemy();
            }
        }
        else
        {
            AvoidingBoss = false;
            CheckForGoldenEnemy();
        }

        DetermineShipGroup();
    }


    /// <summary>
    /// Predicts the type without the golden roll, so the boss button can be hidden in advance.
    /// Every AreaSize-th level is a boss unless it is being avoided; with AreaSize 10 that is
    /// levels 10, 20 and 30. Mega versus mini reads LevelData's galaxy values, not the level
    /// argument.
    /// </summary>
    EnemyType GetEnemyByLevel(int level)
    {
        if (level % Config.AreaSize == 0)
        {
            if (!AvoidingBoss)
            {
                if (LevelData.NextGalaxyLevel > LevelData.GalaxyLevel) //new galaxy for new level, spawn mega enemy
                    return EnemyType.MegaBoss;
                return EnemyType.MiniBoss;
            }
        }

        return EnemyType.Normal;
    }

    /// <summary>
    /// Base health compounds Config.BaseHP by Config.BaseHPCoeff at the current area level. It is
    /// then scaled by a per-type multiplier that starts at 0, so an unlisted type gets zero health.
    /// Boss multipliers cycle by the bosses destroyed in this galaxy: with 3 entries and 4 bosses
    /// destroyed, index 1 is used.
    /// </summary>
    void SetNewHP()
    {
        var boostMultiplier = 0f;

        MaximumHealth = HNExtensions.GetCompoundedValue(Config.BaseHP, Config.BaseHPCoeff, LevelData.AreaLevel);

        switch (CurrentEnemyType)
        {
            case EnemyType.Normal:
            case EnemyType.GoldenEnemy:
                boostMultiplier += Mathf.Max((float)Config.NormalHPMultiplier, 0f);
                break;

            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
                boostMultiplier +=
                    (float)Config.BossHPMultiplier[LevelData.BossesDestroyedThisGalaxy % Config.BossHPMultiplier.Length];
                break;
            case EnemyType.DailyBoss:
                boostMultiplier += Config.DailyBeastHPMultiplier;
                break;
        }

        if (CurrentEnemyType != EnemyType.GoldenEnemy && CurrentEnemyType != EnemyType.Normal)
        {
            EffectiveBossTimer = MaximumBossTimer * GameManager.Instance.Variables.BossTimerMultiplier.Value;
            CurrentBossTimer = EffectiveBossTimer;
        }
        else
        {
            CurrentBossTimer = 0;
        }

        MaximumHealth *= boostMultiplier;

        // The else binds to the inner if. A daily boss reuses the maximum health stored on its
        // first spawn, until a kill or ResetDailyBossHP sets it back to 0.
        if (CurrentEnemyType == EnemyType.DailyBoss)
            if (LastDailyBossHP != 0)
                MaximumHealth = LastDailyBossHP;
            else
                LastDailyBossHP = MaximumHealth;

        CurrentHealth = MaximumHealth;

        switch (CurrentEnemyType)
        {
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                // Boss types start partly damaged: a reduction of 0.2 starts them at 80% of their
                // maximum health, while the HP bar still uses the full maximum.
                CurrentHealth = MaximumHealth * (1f - GameManager.Instance.Variables.BossHPReduction.Value);
                break;
        }

        UIManager.Instance.topPanel.SetEnemyHP(MaximumHealth);
    }

    #endregion

    #region Damage Calculation

    /// <summary>
    /// Boss types scale damage by DamageToBossMultiplier, and any hit is raised to at least 1. For
    /// example, 100 damage at 1.5 becomes 150, and 0.3 becomes 1. In swarm mode, damage lands on
    /// the targeted swarm piece. Death is then judged on CurrentHealth, which is the swarm's total
    /// remaining HP.
    /// </summary>
    public void TakeDamage(double damage, DamageType type, Vector3 pos, bool isCrit = false, SwarmObject swarmObj = null)
    {
        if (!canTakeDamage) return; //this also checks if the ship has spawned

        var providedDamage = damage;

        switch (CurrentEnemyType)
        {
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                providedDamage = damage * GameManager.Instance.Variables.DamageToBossMultiplier.Value;
                break;
        }

        if (providedDamage < 1)
            providedDamage = 1;

        if (IsSwarm && swarmObj != null && swarmObj.CurrentHP > 0) //apply the damage to teh specific swarm object
        {
            if (swarmObj.CurrentHP < providedDamage) //prevent negative damage for leftover calculation
                providedDamage = swarmObj.CurrentHP;

            swarmObj.CurrentHP -= providedDamage;

            if (swarmObj.CurrentHP <= 0)
                swarmObj.DespawnSwarmObject();
        }
        else //apply the damage to the enemy ship itself
        {
            CurrentHealth -= providedDamage;
        }


        if (OnDamageEvent != null) OnDamageEvent();
        ShowDamageText(providedDamage, type, pos, isCrit);
        UIManager.Instance.topPanel.UpdateEnemyHP(CurrentHealth);

        if (CurrentHealth <= 0)
        {
            DestroyCurrentShip();
            if (!IsSwarm) AudioManager.Instance.PlaySFX(AudioConstants.SFX_EXPLOSION);
        }
        else
        {
            AudioManager.Instance.PlaySFX(AudioConstants.SFX_IMPACT_PLAYER);
        }
    }

    /// <summary>
    /// The text offset grows with the hit's share of maximum health. Below 3% it is 0.5, above 50%
    /// it is 1.1, and in between it follows a lerp on (fraction - 0.03) / 0.5; a 28% hit gives 0.8.
    /// The offset is used only once three or more ships are unlocked.
    /// </summary>
    void ShowDamageText(double damage, DamageType type, Vector3 impactPosition, bool isCrit = false)
    {
        var fraction = damage / MaximumHealth;
        var offset = 0f;
        if (fraction < 0.03f)
            offset = 0.5f;
        else if (fraction > 0.5)
            offset = 1.1f;
        else
        {
            fraction -= 0.03f;
            offset = Mathf.Lerp(0.5f, 1.1f, (float)(fraction / 0.5));
        }

        if (damage < 1)
            damage = 1;
        switch (type)
        {
            case DamageType.Projectile:
                UIManager.Instance.feedbackHandler.SpawnDamageText(damage.DoubleToFormattedString(), impactPosition,
                    isCrit, FleetManager.Instance.unlockedShipsCount >= 3 ? offset : 0);
                break;
            case DamageType.Ability:
                UIManager.Instance.feedbackHandler.SpawnAbilityDamageText(damage.DoubleToFormattedString(),
                    impactPosition);
                break;
            default:
                break;
        }

        if (isCrit)
        {
            shaker.Shake(shaker.doubleIntensity);
            OnCriticalHitEvent();
        }
        else
        {
            shaker.Shake(0);
        }
    }

    #endregion

    #region Destroying Ship

    /// <summary>
    /// These handles let ForceDestroyEnemy and Perform_PreResearch stop a pending destruction or
    /// respawn. Each coroutine sets its own handle back to null when it finishes.
    /// </summary>
    Coroutine destroyAtEOF = null;
    Coroutine waitForDespawn = null;
    Shaker shaker = null;

    /// <summary>
    /// 0 means no daily boss health is stored.
    /// </summary>
    ObscuredDouble LastDailyBossHP = 0;
    /// <summary>
    /// The default value, DateTime.MinValue, reads as an earlier day, so the first daily check
    /// treats the boss as available.
    /// </summary>
    DateTime LastDailyBossTime = new DateTime();

    /// <summary>
    /// The HP bar drops to zero at once. The real teardown runs in DestroyAtEndOfFrame, after the
    /// current frame's damage has been processed.
    /// </summary>
    public void DestroyCurrentShip(bool fromLaser = false)
    {
        if (destroyAtEOF != null) Debug.LogError("Already waiting for EOF destruction");
        if (waitForDespawn != null) Debug.LogError("Already waiting for ship despawn");

        UIManager.Instance.topPanel.UpdateEnemyHP(0);
        destroyAtEOF = StartCoroutine(DestroyAtEndOfFrame());

        if (fromLaser) UIManager.Instance.feedbackHandler.ShowFeedback(FeedbackType.SuperLaser);

        if (CurrentEnemyType == EnemyType.DailyBoss)
            UIManager.Instance.feedbackHandler.ShowFeedback(FeedbackType.BossKill);
        else if (CurrentEnemyType == EnemyType.GoldenEnemy)
            UIManager.Instance.feedbackHandler.ShowFeedback(FeedbackType.GoldBossKill);
    }

    /// <summary>
    /// After the frame ends and the ship is confirmed spawned, single ships get an explosion: a
    /// small one for normal and golden enemies, a large one for bosses. A daily kill is dated
    /// before GiveRewards runs. Despawning the ship and raising the kill events come before the
    /// respawn wait starts, and that wait advances the level.
    /// </summary>
    IEnumerator DestroyAtEndOfFrame()
    {
        var endFrame = new WaitForEndOfFrame();
        var wait = new WaitUntil(() => EnemyShipObject.HasSpawned);

        yield return endFrame;
        yield return wait;
        if (!IsSwarm)
        {
            Transform explosionVFX;
            if (CurrentEnemyType == EnemyType.Normal || CurrentEnemyType == EnemyType.GoldenEnemy)
                explosionVFX = PoolManager.Pools["Particles"]
                    .Spawn(EnemyExplosionVFX.transform); //create explosion at location of enemy ship
            else
                explosionVFX =
                    PoolManager.Pools["Particles"]
                        .Spawn(BossExplosionVFX.transform); //create explosion at location of enemy ship

            explosionVFX.position = EnemyShipObject.transform.position;

            // The effect returns to the pool after 1.25 times its particle duration, so a 2 s
            // effect is despawned after 2.5 s.
            PoolManager.Pools["Particles"].Despawn(explosionVFX,
                explosionVFX.GetComponent<ParticleSystem>().main.duration * 1.25f);
        }

        CameraShake.Instance.ShakeCamera(0f, 0);

        if (CurrentEnemyType == EnemyType.DailyBoss)
            LastDailyBossTime = TimeManager.Instance.ServerTime.Date;

        GiveRewards();

        // Mega and daily boss kills ask for an online save. The flag reaches SaveManager.SaveData
        // once the respawn wait finishes.
        var isOnlineSave = CurrentEnemyType == EnemyType.MegaBoss || CurrentEnemyType == EnemyType.DailyBoss;

        if (CurrentEnemyType == EnemyType.MegaBoss || CurrentEnemyType == EnemyType.MiniBoss)
        {
            TimeSpentOnCurrentBoss = 0;
            EnemiesKilledOnCurrentBoss = 0;
        }

        // Milestone analytics fire only while the boss is not being avoided. An avoided-boss kill
        // instead counts toward the current boss.
        if (!AvoidingBoss)
            switch (LevelData.CurrentLevel)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 15:
                case 21:
                case 25:
                case 30:
                case 40:
                case 50:
                    AnalyticsHandler.Instance.RaiseAnalyticsEvent("ProgressEvent:Timeline_" +
                                                                  ResearchHandler.Instance.ResearchLevel +
                                                                  ":" + LevelData.CurrentLevel);
                    break;

                default:
                    // Past 50, every tenth level reports, so 60 fires and 55 does not. At or below
                    // 50, only the listed levels report.
                    if (LevelData.CurrentLevel > 50 && LevelData.CurrentLevel % 10 == 0)
                        AnalyticsHandler.Instance.RaiseAnalyticsEvent("ProgressEvent:Timeline_" +
                                                                      ResearchHandler.Instance.ResearchLevel +
                                                                      ":" + LevelData.CurrentLevel);
                    break;
            }
        else
            EnemiesKilledOnCurrentBoss++;

        EnemyShipObject.Despawn();
        if (EnemyKilledEvent != null) EnemyKilledEvent();
        if (EnemyTypeKilled != null) EnemyTypeKilled(CurrentEnemyType);
        destroyAtEOF = null;
        waitForDespawn = StartCoroutine(WaitForCurrentShipToDespawn(isOnlineSave));
    }

    /// <summary>
    /// Used as the white-out callback of StartEscape. Outside simulation it starts the respawn
    /// wait, which also advances the level unless the boss is being avoided.
    /// </summary>
    public void ForceDestroyEnemy()
    {
        if (destroyAtEOF != null) StopCoroutine(destroyAtEOF);
        if (waitForDespawn != null) StopCoroutine(waitForDespawn);

        EnemyShipObject.Despawn();
        if (!SimulationManager.Instance.IsSimulated)
            ForceSpawnEnemy();
    }

    public void ForceDestroySwarm()
    {
        if (ActiveSwarm != null)
            ActiveSwarm.ForceDestroy();
    }

    public void ForceSpawnEnemy()
    {
        waitForDespawn = StartCoroutine(WaitForCurrentShipToDespawn());
    }

    /// <summary>
    /// The level advances first, so the type checks after the waits see the new level. The
    /// coroutine waits for the pause to end, then checks each frame until the ship has despawned.
    /// Bosses get an extra 0.5 s on top of the spawn delay. The dialogue and warp branches then
    /// decide whether the next ship spawns here or is left to the sector-clear warp.
    /// </summary>
    IEnumerator WaitForCurrentShipToDespawn(bool isOnlineSave = false)
    {
        var wait_1 = new WaitForSeconds(DelayBetweenTwoShipSpawns);
        var wait_2 = new WaitForSeconds(DelayBetweenTwoShipSpawns + 0.5f);

        var delayedSpawn = false;

        CurrentBossTimer = 0;

        if (!AvoidingBoss)
            LevelData.IncrementLevel();

        yield return new WaitUntil(() => !GameManager.Instance.IsPaused);
        while (EnemyShipObject.HasSpawned) yield return null;

        if (CurrentEnemyType == EnemyType.Normal || CurrentEnemyType == EnemyType.GoldenEnemy)
        {
            var nxtEnemy = GetEnemyByLevel(LevelData.CurrentLevel);
            if (nxtEnemy == EnemyType.MiniBoss || nxtEnemy == EnemyType.MegaBoss)
                UIManager.Instance.topPanel.BossButtonExit();
            yield return wait_1;
        }
        else
        {
            UIManager.Instance.topPanel.BossButtonExit();
            yield return wait_2;
        }

        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            // Resets the type after a daily boss so that no boss dialogue branch runs. The next
            // spawn chooses its type again anyway.
            CurrentEnemyType = EnemyType.Normal;
        }
        else
        {
            if (CurrentEnemyType == EnemyType.MiniBoss)
            {
                // GalaxyLevel - 1 is the current galaxy's zero-based index into the star map
                // items, and it is bounds-checked against Count before use. The after-boss intro
                // plays once, guarded by flag 0.
                var newGalaxyLevel = LevelData.GalaxyLevel - 1;
                if (newGalaxyLevel < UIManager.Instance.starMapHandler.Config.Items.Count && !AvoidingBoss &&
                    UIManager.Instance.starMapHandler.Config.Items[newGalaxyLevel].introMessages.triggerPoint ==
                    GalaxyDialogueTrigger.AfterBoss &&
                    UIManager.Instance.starMapHandler.Config.Items[newGalaxyLevel].introMessages.bossNumber ==
                    LevelData.BossesDestroyedThisGalaxy
                    && SaveManager.Instance.WorkingGameData.GalaxyDialogues[0] == 0)
                {
                    PopUpManager.Instance.galaxyDialogue.ShowDialogueSet(
                        UIManager.Instance.starMapHandler.Config.Items[newGalaxyLevel].introMessages);
                    SaveManager.Instance.WorkingGameData.GalaxyDialogues[0] = 1;
                }
            }
            else if (!AvoidingBoss &&
                     !SimulationManager.Instance.IsSimulated && LevelData.SectorLevel != currentSector &&
                     LevelData.CurrentLevel > 1)
            {
                // When the sector changed, SpawnNextShip is not called on this path.
                delayedSpawn = true;
                // Index of the galaxy just cleared, one before the current index GalaxyLevel - 1.
                // Its victory dialogue plays once, guarded by flag 2, before the warp.
                var galaxyLevel = LevelData.GalaxyLevel - 2;
                if (LevelData.GalaxyLevel - 1 > UIManager.Instance.starMapHandler.unlockedSectors &&
                    SaveManager.Instance.WorkingGameData.GalaxyDialogues[2] == 0)
                {
                    PopUpManager.Instance.galaxyDialogue.OnDialogueSetComplete += ShowSectorClear;
                    PopUpManager.Instance.galaxyDialogue.ShowDialogueSet(UIManager.Instance.starMapHandler.Config
                        .Items[galaxyLevel].victoryMessages);
                    SaveManager.Instance.WorkingGameData.GalaxyDialogues[2] = 1;
                }
                else
                {
                    ShowSectorClear();
                }
            }
        }

        if (!delayedSpawn) SpawnNextShip();
        // The save is made after the next ship has been scheduled.
        SaveManager.Instance.SaveData(isOnlineSave);
        waitForDespawn = null;
    }


    /// <summary>
    /// Unsubscribes itself so it runs once per dialogue. It then hooks ClearSector and the fleet
    /// exit to the warp's white-out, and the player and fleet re-entry to its fade-in.
    /// </summary>
    void ShowSectorClear()
    {
        PopUpManager.Instance.galaxyDialogue.OnDialogueSetComplete -= ShowSectorClear;
        GameManager.Instance.WarpDriveObj.RegisterWhiteOutEvents(ClearSector, FleetManager.Instance.MoveOutofScreen);
        GameManager.Instance.WarpDriveObj.RegisterFadeCompleteEvents(GameManager.Instance.PlayerShipObject.GetIn,
            FleetManager.Instance.GetIn);
        AudioManager.Instance.PlaySFX(AudioConstants.SFX_SECTORCLEAR);
        GameManager.Instance.WarpDriveObj.BeginWarp();
    }

    /// <summary>
    /// Swaps the current enemy for newType without advancing the level, paying rewards or pausing.
    /// The collider is turned off first so no hit lands during the swap. An active swarm is
    /// force-destroyed, since its HP cannot be zeroed through CurrentHealth.
    /// </summary>
    IEnumerator ShowEnemyAfterFieldClear(EnemyType newType = EnemyType.None)
    {
        var wait_1 = new WaitUntil(() => EnemyShipObject.HasSpawned && CurrentHealth > 0);
        var wait_2 = new WaitForSeconds(DelayBetweenTwoShipSpawns);

        CurrentBossTimer = 0;
        EnemyShipObject.ShipCollider.enabled = false;


        yield return wait_1;
        if (IsSwarm) ForceDestroySwarm();
        CurrentHealth = 0;
        EnemyShipObject.Despawn(false);
        yield return wait_2;

        SpawnEnemyShip(newType);
    }

    /// <summary>
    /// Daily bosses pay through the popup flow after 1.5 s and clear their stored health. Other
    /// types drop gold at once. Mini and mega bosses also show a data reward when it is positive.
    /// </summary>
    void GiveRewards()
    {
        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            LastDailyBossHP = 0;
            DOVirtual.DelayedCall(1.5f, ShowDailyBossPopup);
        }
        else
        {
            CoinSpawner.Instance.Explode(GetEnemyShipGoldWithMultiplier());
        }

        if (CurrentEnemyType == EnemyType.MiniBoss || CurrentEnemyType == EnemyType.MegaBoss)
        {
            var dataReward = GetDataReward();
            if (dataReward > 0)
            {
                var buffElement = UIManager.Instance.feedbackHandler.buffPanel.SpawnBuffElement();
                buffElement.Show(dataIcon, "Time-Travel reward",
                    "+" + dataReward.DoubleToFormattedString() + "<sprite=2> added");
            }
        }
    }

    /// <summary>
    /// Counts bosses across galaxies: all levels of the earlier galaxies plus the boss index within
    /// the current one. For example, galaxies of 3 and 4 with boss index 2 in galaxy 2 give 5. The
    /// reward is the cumulative data at boss 5 minus that at boss 4.
    /// </summary>
    double GetDataReward()
    {
        var minimumGalaxyLevel = ResearchHandler.Instance.Config.MinimumResearchGalaxyLevel;

        var bossNumber = 0;
        var galaxyLevel = LevelData.GetGalaxyLevel(LevelData.AreaLevel);
        var bossIndex = LevelData.GetBossIndex(LevelData.AreaLevel);

        for (var i = 0; i < LevelData.totalGalaxies; i++)
        {
            if (i == galaxyLevel - 1)
            {
                bossNumber += bossIndex;
                break;
            }

            bossNumber += Config.Galaxies[i].Levels;
        }

        var previousLevelReward = ResearchHandler.Instance.GetDataForEnemies(bossNumber - 1);
        var nextLevelReward = ResearchHandler.Instance.GetDataForEnemies(bossNumber);
        return nextLevelReward - previousLevelReward;
    }

    /// <summary>
    /// Gold is NormalGoldCoeff raised to the area level, times baseGoldValue, then multiplied by
    /// the premium multiplier. For example, coefficient 1.1, area 2 and base 10 give 12.1. The
    /// floor of 1 applies before the premium multiplier.
    /// </summary>
    public double GetEnemyShipGoldValue()
    {
        var galaxyCoefficient = System.Math.Pow(GetGoldDropCoefficient(), LevelData.AreaLevel);

        var enemyKillGold = galaxyCoefficient * Config.baseGoldValue;

        //If gold is less than 1
        if (enemyKillGold < 1d)
            enemyKillGold = 1d;


        enemyKillGold *= GameManager.Instance.Variables.PremiumGoldMultiplier.Value;


        return enemyKillGold;
    }

    public double GetGoldDropCoefficient()
    {
        return Config.NormalGoldCoeff;
    }

    /// <summary>
    /// Uses the count of bosses destroyed in this galaxy as the boss index for the multiplier.
    /// </summary>
    public double GetEnemyShipGoldWithMultiplier()
    {
        return GetEnemyShipGoldValue() *
               GetEnemyGoldMultiplier(LevelData.BossesDestroyedThisGalaxy, LevelData.GalaxyLevel,
                   CurrentEnemyType);
    }

    #endregion

    #region Cinematics

    /// <summary>
    /// The enemy is destroyed at the warp's white-out, and CinematicCompleteEvent is raised when
    /// the fade completes.
    /// </summary>
    public void StartEscape()
    {
        GameManager.Instance.WarpDriveObj.RegisterWhiteOutEvents(ForceDestroyEnemy);
        GameManager.Instance.WarpDriveObj.RegisterFadeCompleteEvents(EscapeComplete);
        GameManager.Instance.WarpDriveObj.BeginEnemyWarp();
    }

    void EscapeComplete()
    {
        if (CinematicCompleteEvent != null) CinematicCompleteEvent();
    }

    #endregion

    #region ChangeBossState

    /// <summary>
    /// Does nothing once the enemy is dead. A daily boss switches back to normal enemies. Otherwise
    /// the avoid flag flips: avoiding starts a retreat, and facing clears the field so the normal
    /// type choice picks the boss again.
    /// </summary>
    public void ToggleBossState()
    {
        if (CurrentHealth <= 0) return;

        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            SwitchDailyBoss(false);
            return;
        }

        AvoidingBoss = !AvoidingBoss;

        if (AvoidingBoss)
        {
            if (FailedToKillBossEvent != null) FailedToKillBossEvent();
            StartCoroutine(InitiateRetreat());
        }
        else
        {
            StartCoroutine(ShowEnemyAfterFieldClear());
        }
    }

    /// <summary>
    /// A true value raises the spawn event, a false value the despawn event. While a mega boss is
    /// avoided, its defeat dialogue plays on the first such call, and flag 3 stops it from playing
    /// again.
    /// </summary>
    public void SpawnStateChanged(bool newState)
    {
        if (CurrentEnemyType == EnemyType.MegaBoss && AvoidingBoss)
        {
            var galaxyDialogueState = SaveManager.Instance.WorkingGameData.GalaxyDialogues;
            var newGalaxyLevel = LevelData.GalaxyLevel - 1;
            if (galaxyDialogueState[3] == 0)
            {
                PopUpManager.Instance.galaxyDialogue.ShowDialogueSet(
                    UIManager.Instance.starMapHandler.Config.Items[newGalaxyLevel].defeatMessages);
                galaxyDialogueState[3] = 1;
            }
        }

        if (newState) UIManager.Instance.topPanel.CheckBossButtonState();

        if (newState && EnemySpawnEvent != null) EnemySpawnEvent();
        if (!newState && EnemyDespawnEvent != null) EnemyDespawnEvent();
    }

    #endregion

    #region Golden Enemy

    /// <summary>
    /// Checks if the upcoming enemy is a golden enemy or a normal enemy
    /// </summary>
    void CheckForGoldenEnemy()
    {
        if (ForcedGoldenEnemySpawn)
        {
            CurrentEnemyType = EnemyType.GoldenEnemy;
            return;
        }

        // Golden rolls need the minimum distance or any research. A spawn rate of 0.05 makes about
        // 5% of eligible enemies golden.
        if (LevelData.CurrentLevel >= Config.GoldenEnemyMinimumDistanceRequirement ||
            ResearchHandler.Instance.ResearchLevel > 0)
        {
            if (Random.Range(0f, 100f) <= GameManager.Instance.Variables.GoldenEnemySpawnRate.Value * 100)
                CurrentEnemyType = EnemyType.GoldenEnemy;
            else
                CurrentEnemyType = EnemyType.Normal;
        }
        else
        {
            CurrentEnemyType = EnemyType.Normal;
        }
    }

    /// <summary>
    /// Only a normal enemy is swapped for a golden one. Bosses and golden enemies are left alone.
    /// </summary>
    public void ShowGoldenEnemy()
    {
        if (CurrentEnemyType == EnemyType.Normal)
            StartCoroutine(ShowEnemyAfterFieldClear(EnemyType.GoldenEnemy));
    }

    #endregion

    #region Daily Boss

    /// <summary>
    /// The fight stays locked before the minimum distance while no research is done. If the last
    /// kill is on an earlier day, the boss is available, and the streak resets unless that day was
    /// exactly yesterday. On the same day, it unlocks at the next server midnight. A last date
    /// later than today changes nothing.
    /// </summary>
    public void CheckForDailyBoss()
    {
        var lastDate = LastDailyBossTime;
        var currentDate = TimeManager.Instance.ServerTime.Date;

        if (LevelData.CurrentLevel <= Config.DailyBeastMinimumDistanceRequirement &&
            ResearchHandler.Instance.ResearchLevel == 0)
        {
            QuestManager.Instance.missionsWindow.SetFightButtonState(false);
            return;
        }

        if (lastDate.CompareTo(currentDate) < 0) //last date is ealier than current date, meaning next day
        {
            if (lastDate.AddDays(1).CompareTo(currentDate) !=
                0) //last date was not earlier day.. meaning didnt fight atlease once per day
                NumberOfDaysInARow = 0;
            //else its the next day.
            QuestManager.Instance.missionsWindow.SetFightButtonState(true);
        }
        else if (lastDate.CompareTo(currentDate) == 0) //same date
        {
            // Seconds until the next midnight, so a server time of 22:30 gives 5400.
            var nextBossTimeInSeconds = Math.Floor(lastDate.AddDays(1).Subtract(TimeManager.Instance.ServerTime).TotalSeconds);
            if (nextBossTimeInSeconds <= int.MaxValue)
                NotificationHandler.Instance.SetNotification(CustomNotificationTypes.DailyBoss, (int)nextBossTimeInSeconds);

            StartCoroutine(WaitForDailyBossTime((float)nextBossTimeInSeconds));
            QuestManager.Instance.missionsWindow.SetFightButtonState(false);
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so a changed time scale stretches or shortens this
    /// wait.
    /// </summary>
    IEnumerator WaitForDailyBossTime(float secondsToWait)
    {
        var wait = new WaitForSeconds(secondsToWait);
        yield return wait;
        QuestManager.Instance.missionsWindow.SetFightButtonState(true);
    }

    public void ResetDailyBossHP()
    {
        LastDailyBossHP = 0;
    }

    /// <summary>
    /// The doubled variant doubles the value before crystals and credits are cut to integers, so
    /// 2.5 crystals doubled gives 5. The streak then advances and wraps, so day 6 becomes 0.
    /// </summary>
    void GetDailyBossReward(bool doubled = false)
    {
        var currentReward = Config.dailyRewards[NumberOfDaysInARow];

        switch (currentReward.reward)
        {
            case RewardType.Gold:
                if (doubled)
                {
                    var doubleRewardNumber = currentReward.val;
                    doubleRewardNumber *= 2;
                    CoinSpawner.Instance.Explode(doubleRewardNumber);
                }
                else
                {
                    CoinSpawner.Instance.Explode(currentReward.val);
                }

                break;
            case RewardType.Crystals:
                if (doubled)
                    CrystalSpawner.Instance.Explode((int)(currentReward.val * 2.0f), 2);
                else
                    CrystalSpawner.Instance.Explode((int)currentReward.val, 2);
                break;
            case RewardType.Credits:
                if (doubled)
                    CurrencyManager.Instance.Data.IncrementHidden((int)(currentReward.val * 2.0f));
                else
                    CurrencyManager.Instance.Data.IncrementHidden((int)currentReward.val);
                CurrencyManager.Instance.Data.Sync();
                break;
        }

        NumberOfDaysInARow++;

        NumberOfDaysInARow %= 7;
    }

    void ShowDailyBossPopup()
    {
        // YES doubles the streak day's reward for a rewarded video (plain reward when none is ready), NO takes it plain.
        PopUpManager.Instance.ShowConfirmationPopup("Daily beast defeated! Watch a video to double the reward?", () =>
        {
            if (AdsManager.Instance.isAdReady) AdsManager.Instance.ShowRewardedAd(DoubleDailyBossReward, "daily_boss");
            else DailyBossReward();
        }, DailyBossReward);
    }

    /// <summary>
    /// Grants the plain reward, then shows the notification popup 1 s later through a DOTween
    /// delayed call.
    /// </summary>
    void DailyBossReward()
    {
        GetDailyBossReward();
        DOVirtual.DelayedCall(1f, ShowDailyBossNotifPopup);
    }

    void DoubleDailyBossReward()
    {
        GetDailyBossReward(true);
        DOVirtual.DelayedCall(1f, ShowDailyBossNotifPopup);
    }

    void ShowDailyBossNotifPopup()
    {
        PopUpManager.Instance.ShowBossNotifPopup();
    }

    /// <summary>
    /// The nested yield runs ShowEnemyAfterFieldClear inside this coroutine. Turning the daily boss
    /// on also locks the fight button and hides the boss button.
    /// </summary>
    public void SwitchDailyBoss(bool state)
    {
        StartCoroutine(SwitchDailyBossCoroutine(state));
    }

    IEnumerator SwitchDailyBossCoroutine(bool state)
    {
        if (state)
        {
            QuestManager.Instance.missionsWindow.SetFightButtonState(false);
            UIManager.Instance.topPanel.BossButtonExit();
            yield return ShowEnemyAfterFieldClear(EnemyType.DailyBoss);
        }
        else
        {
            yield return ShowEnemyAfterFieldClear();
        }
    }

    #endregion

    #region Level Jumper

    /// <summary>
    /// Only forward jumps are accepted, which guarantees the do-while below runs at least once.
    /// </summary>
    public void JumpToLevel(int newLevel, bool addGold)
    {
        if (newLevel <= LevelData.CurrentLevel)
        {
            Debug.LogError("New Level should be higher than the current level");
            return;
        }

        StartCoroutine(JumpToLevelAfterFieldClear(newLevel, addGold));
    }

    /// <summary>
    /// With addGold, each skipped level pays gold worth the enemy's health before the advance, with
    /// a minimum of 1 and doubled for mini and mega bosses. For example, enemies of 100, 120 and
    /// 150 HP at 0.1 give 37. Each step re-rolls the type and health, so AvoidingBoss may clear on
    /// the way. Without gold, the level jumps in a single increment. A changed sector reloads the
    /// sector visuals before the spawn.
    /// </summary>
    private IEnumerator JumpToLevelAfterFieldClear(int newLevel, bool addGold)
    {
        var wait_1 = new WaitUntil(() => EnemyShipObject.HasSpawned && CurrentHealth > 0);
        var wait_2 = new WaitForSeconds(DelayBetweenTwoShipSpawns);
        var wait_3 = new WaitForSeconds(DelayBetweenTwoShipSpawns + 0.8f);

        yield return wait_1;
        CurrentHealth = 0;
        EnemyShipObject.Despawn();


        if (CurrentEnemyType == EnemyType.Normal ||
            CurrentEnemyType == EnemyType.GoldenEnemy)
        {
            yield return wait_2;
        }
        else
        {
            yield return wait_3;
        }

        var oldSector = LevelData.SectorLevel;
        var levelsToIncrement = newLevel - LevelData.CurrentLevel;

        if (addGold)
        {
            var runningLevels = 0;
            double goldAwardedSum = 0d;
            double goldAwarded = 0d;

            do
            {
                goldAwarded = MaximumHealth * Config.healthToGoldPercent;
                if (goldAwarded < 1) goldAwarded = 1;
                if (CurrentEnemyType == EnemyType.MiniBoss || CurrentEnemyType == EnemyType.MegaBoss) goldAwarded *= 2;
                goldAwardedSum += goldAwarded;

                LevelData.IncrementLevel();
                DetermineShipType();
                SetNewHP();

                runningLevels += 1;
            } while (runningLevels < levelsToIncrement);



            CurrencyManager.Instance.Gold.IncrementVisual(goldAwardedSum);
            CurrencyManager.Instance.Gold.IncrementHidden(goldAwardedSum);
            CurrencyManager.Instance.Gold.Sync();
        }
        else
        {
            LevelData.IncrementLevel(levelsToIncrement);
            DetermineShipType();
            SetNewHP();
        }

        if (LevelData.SectorLevel != oldSector)
        {
            SectorLoader.Instance.SetSector(LevelData.SectorLevel);
            BGManager.Instance.StartAll();
        }


        SpawnNextShip();
    }

    #endregion

    #region GoldCalculations

    /// <summary>
    /// Cycles through the boss gold multipliers, so with 4 entries boss index 5 uses entry 1.
    /// </summary>
    public float GetBossMultiplier(int bossIndex, int galaxyLevel)
    {
        var galaxyBossMultiplier = (float)Config.BossGoldMultiplier[bossIndex % Config.BossGoldMultiplier.Length];
        return galaxyBossMultiplier;
    }

    /// <summary>
    /// The all-gold and drop multipliers add up, and the total is then scaled by type: 1 + 0.5 at a
    /// golden factor of 3 gives 4.5. Daily bosses get 0, so their gold comes from the popup reward
    /// instead.
    /// </summary>
    public float GetEnemyGoldMultiplier(int bossIndex, int galaxyLevel, EnemyType type)
    {
        var multiplier = 0f;

        multiplier += GameManager.Instance.Variables.AllGoldMultiplier.Value
                      + GameManager.Instance.Variables.GoldDropMultiplier.Value;

        switch (type)
        {
            case EnemyType.GoldenEnemy:
                multiplier *= GameManager.Instance.Variables.GoldenEnemyGoldDropMultiplier.Value;
                break;

            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
                multiplier *= GetBossMultiplier(bossIndex, galaxyLevel);
                break;
            case EnemyType.DailyBoss:
                multiplier *= 0;
                break;
        }

        return multiplier;
    }

    #endregion

    #region In game Events

    /// <summary>
    /// Raises the galaxy-unlock event only while the player ship is not spawned.
    /// </summary>
    public void GalaxyLevelChanged()
    {
        if (GameManager.Instance.PlayerShipObject.HasSpawned)
            return;

        if (OnGalaxyUnlockedEvent != null)
            OnGalaxyUnlockedEvent();
    }

    #endregion
}
