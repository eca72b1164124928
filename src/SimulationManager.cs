/*
 * Runs an automated playthrough when IsSimulated is set. Init clears the event lists, and
 * StartSimulation subscribes to the spawn, kill, gold and data events. Each enemy spawn is settled
 * by arithmetic: the kill time is health divided by potential DPS, it is added to GameTime,
 * recorded, and the enemy is destroyed. Each gold change sets a fleet-captain RoI baseline, then
 * tries one purchase each for perks or promotions, fleet levels and the player ship. When bosses
 * can't be killed in time (the "wall") and grinding no longer pays, DoResearch runs research and
 * restarts the simulation afterwards. On quit, every event list is written to its own CSV file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using MarchingBytes;
using Sirenix.OdinInspector;
using UnityEngine;

public class SimulationManager : Singleton<SimulationManager>
{
    /// <summary>
    /// Init and OnApplicationQuit both return at once when this is false, so nothing is subscribed
    /// or written.
    /// </summary>
    public bool IsSimulated;
    public bool PerformAdvancedResearch;
    /// <summary>
    /// Turns the player's per-tap damage into DPS, both for PotentialDPS and for the player-upgrade
    /// RoI.
    /// </summary>
    public int NumberOfTapsPerSecond;
    public bool UseAbilities;
    /// <summary>
    /// Extra seconds added to the boss timer; see RequiredTimeToKillBoss.
    /// </summary>
    public float BossTimerAddition;

    /// <summary>
    /// Multipliers on FleetCaptainRoI that set the minimum DPS gained per gold for a fleet level or
    /// a player level to be bought.
    /// </summary>
    public float FleetRoI;
    public float PlayerRoI;
    /// <summary>
    /// Multiplier on the boss time limit; a kill time above limit times this value makes
    /// EnemySpawned weigh grinding for research.
    /// </summary>
    public float ResearchRequirementDPSPercentage;
    /// <summary>
    /// Threshold on the gold needed for the next fleet ship divided by one enemy's gold value, i.e.
    /// how many kills' worth the ship costs.
    /// </summary>
    public float GrindRequirementForNextFleetShip;
    /// <summary>
    /// Fraction of current gold that a Normal ship's perk-plus-milestone cost must fit within.
    /// </summary>
    public float OlderFleetShipsPerkUpgradePercentage;

    public string SaveLocation;
    public string FileName;


    /// <summary>
    /// Applied to Time.timeScale by Update every frame while the simulation runs.
    /// </summary>
    public float ChangedTimeScale = 1;
    [ReadOnly]
    public float FleetCaptainRoI;


    /// <summary>
    /// E.g. EffectiveBossTimer 30 and BossTimerAddition 5 give a 35 second limit.
    /// </summary>
    public float RequiredTimeToKillBoss
    {
        get { return Singleton<EnemyShipManager>.Instance.EffectiveBossTimer + BossTimerAddition; }
    }

    public List<int> TechnologyUnlockIndexing;

    //Collections that store all the important information.
    public List<Simulation.EnemyKilledEvent> EnemiesKilledEvents;

    public List<Simulation.MainShipLeveledEvent> MainShipLeveledEvents;

    public List<Simulation.ShipUnlockedEvent> ShipUnlockedEvents;

    public List<Simulation.ShipLeveledEvent> ShipLeveledEvents;

    public List<Simulation.AbilityUnlockedEvent> AbilityUnlockedEvents;

    public List<Simulation.AbilityLeveledEvent> AbilityLeveledEvents;

    public List<Simulation.GoldWalletEvent> GoldWalletEvents;

    public List<Simulation.ResearchPerformedEvent> ResearchPerformedEvents;

    public List<Simulation.TechUnlockedEvent> TechUnlockedEvents;

    public List<Simulation.TechLeveledEvent> TechLeveledEvents;
    [ReadOnly]
    public double GameTime;
    [ReadOnly]
    double TimeTakenToKillLastEnemy;
    [ReadOnly]
    public int EnemiesKilled;

    /// <summary>
    /// Set once a boss can't be killed in time; cleared when the avoided boss becomes beatable or
    /// research finishes.
    /// </summary>
    [ReadOnly]
    public bool HasHitWall;
    [ReadOnly]
    public bool GrindForResearch;

    /// <summary>
    /// Gold earned since the wall was hit; GoldEarned adds only while HasHitWall is set.
    /// </summary>
    [ReadOnly]
    public double GoldCount;

    /// <summary>
    /// Spawns counted since the wall; compared with ForcedResearchedCap.
    /// </summary>
    [ReadOnly]
    public int EnemiesCount;

    /// <summary>
    /// Set only on boss spawns, as health divided by the time limit, and kept for later normal
    /// spawns to decide when to retry the boss.
    /// </summary>
    [ReadOnly]
    public double TargetDPS;
    [ReadOnly]
    public double PotentialDPS;

    [TabGroup("Percentage DPS", false, 0)]
    [ReadOnly]
    public float PercentageDPS
    {
        // E.g. PotentialDPS 50 and TargetDPS 200 give 25.
        get { return (float) (PotentialDPS / TargetDPS) * 100f; }
    }

    [ReadOnly]
    public double AdditionalDPSRequired
    {
        get { return TargetDPS - PotentialDPS; }
    }

    [ReadOnly]
    public double CurrentEnemyHealth;

    [ReadOnly]
    public bool IsPerformingResearch;

    [ReadOnly]
    public TechnologyType LastTechUnlocked;

    int _eventNumber;

    /// <summary>
    /// Every read increments the counter first, so after Init the first read returns 1. A read made
    /// only for display also uses up a number.
    /// </summary>
    public int EventNumber
    {
        get
        {
            _eventNumber++;
            return _eventNumber;
        }
    }

    [ReadOnly]
    bool IsStoppedManually;

    /// <summary>
    /// Once the wall is hit, a spawn count above this forces grinding: with a cap of 10, the 11th
    /// spawn sets GrindForResearch.
    /// </summary>
    public int ForcedResearchedCap;

    /// <summary>
    /// Resets the kill counter, the event numbering and all ten lists, then starts. GameTime and
    /// GoldCount are not reset here.
    /// </summary>
    public void Init()
    {
        if (!IsSimulated)
        {
            return;
        }

        EnemiesKilled = 0;
        _eventNumber = 0;

        EnemiesKilledEvents = new List<Simulation.EnemyKilledEvent>();
        MainShipLeveledEvents = new List<Simulation.MainShipLeveledEvent>();
        ShipUnlockedEvents = new List<Simulation.ShipUnlockedEvent>();
        ShipLeveledEvents = new List<Simulation.ShipLeveledEvent>();
        AbilityUnlockedEvents = new List<Simulation.AbilityUnlockedEvent>();
        AbilityLeveledEvents = new List<Simulation.AbilityLeveledEvent>();
        GoldWalletEvents = new List<Simulation.GoldWalletEvent>();
        ResearchPerformedEvents = new List<Simulation.ResearchPerformedEvent>();
        TechUnlockedEvents = new List<Simulation.TechUnlockedEvent>();
        TechLeveledEvents = new List<Simulation.TechLeveledEvent>();

        StartSimulation();
    }

    void Update()
    {
        // Research sets time scale 1, and this early return keeps it from being overridden until
        // ResearchPerformed clears the flag.
        if (IsPerformingResearch)
        {
            return;
        }

        if (IsSimulated && !IsStoppedManually)
        {
            if (Time.timeScale != ChangedTimeScale)
            {
                Time.timeScale = ChangedTimeScale;
            }
        }
    }

    [Button]
    void StartSimulationManually()
    {
        if (!IsStoppedManually)
        {
            return;
        }

        IsStoppedManually = false;
        StartSimulation();
    }


    /// <summary>
    /// Sets StopFiring on every fleet ship, because EnemySpawned settles each enemy itself. Each
    /// call adds subscriptions, so it must be paired with StopSimulation.
    /// </summary>
    void StartSimulation()
    {
        foreach (FleetShip fleetShip in FleetManager.Instance.Ships)
        {
            fleetShip.StopFiring = true;
        }

        EnemyShipManager.Instance.EnemySpawnEvent += EnemySpawned;
        EnemyShipManager.Instance.EnemyKilledEvent += EnemyKilled;

        CurrencyManager.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
        CurrencyManager.Instance.Gold.OnCurrencyEarnedEvent += GoldEarned;
        CurrencyManager.Instance.Gold.OnCurrencySpentEvent += GoldSpent;
        CurrencyManager.Instance.Data.OnCurrencyChangedEvent += DataChanged;
        // Spends any data already held, since no change event has fired for it yet.
        DataChanged();

        // The spawn event for an enemy already on screen was missed, so it is processed here.
        if (EnemyShipManager.Instance.EnemyShipObject.HasSpawned)
        {
            EnemySpawned();
        }
    }

    [Button]
    void StopSimulationManually()
    {
        if (IsStoppedManually)
        {
            return;
        }

        IsStoppedManually = true;
        StopSimulation();
    }

    /// <summary>
    /// Undoes StartSimulation: ships fire again, time scale returns to 1, and every handler is
    /// unsubscribed.
    /// </summary>
    void StopSimulation()
    {
        foreach (FleetShip fleetShip in FleetManager.Instance.Ships)
        {
            fleetShip.StopFiring = false;
        }

        Time.timeScale = 1;

        EnemyShipManager.Instance.EnemySpawnEvent -= EnemySpawned;
        EnemyShipManager.Instance.EnemyKilledEvent -= EnemyKilled;

        CurrencyManager.Instance.Gold.OnCurrencyChangedEvent -= GoldChanged;
        CurrencyManager.Instance.Gold.OnCurrencyEarnedEvent -= GoldEarned;
        CurrencyManager.Instance.Gold.OnCurrencySpentEvent -= GoldSpent;
        CurrencyManager.Instance.Data.OnCurrencyChangedEvent -= DataChanged;
    }


    /// <summary>
    /// Makes at most one data purchase per call. If data covers the next unlock cost, the first
    /// unlocked tech still at level 0 or below is researched. Otherwise, or if no such tech exists,
    /// the cheapest affordable non-maxed researched tech is levelled. Unlock uses &gt;= and upgrade
    /// uses strict &gt;: with data 100 and cost 100, an unlock happens but an upgrade would not.
    /// </summary>
    void DataChanged()
    {
        double nextTechnologyUnlockCost = TechnologyHandler.Instance.NextTechnologyUnlockCost;

        if (CurrencyManager.Instance.Data.Visual >= nextTechnologyUnlockCost)
        {
            for (int i = 0; i < TechnologyHandler.Instance.UnlockedTechnologies.Count; i++)
            {
                if (TechnologyHandler.Instance.UnlockedTechnologies[i].CurrentTechnologyLevel <= 0)
                {
                    TechnologyHandler.Instance.ResearchTech(TechnologyHandler.Instance.UnlockedTechnologies[i]);
                    TechUnlockedEvents.Add(new Simulation.TechUnlockedEvent(
                            TechnologyHandler.Instance.UnlockedTechnologies[i].Data.Stat,
                            nextTechnologyUnlockCost));
                    return;
                }
            }
        }

        List<Technology> researchedTechs = TechnologyHandler.Instance.ResearchedTechnologies;
        // Sorting by ascending next upgrade cost makes the loop below buy the cheapest upgrade
        // first.
        researchedTechs.Sort((a,
            b) => { return a.NextUpgradeCost > b.NextUpgradeCost ? 1 : a.NextUpgradeCost < b.NextUpgradeCost ? -1 : 0; });

        for (int i = 0; i < researchedTechs.Count; i++)
        {
            // Read before LevelUp so the event records the price paid, not the next price. The
            // level stored is the new one.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble upgradeCost = researchedTechs[i].NextUpgradeCost;

            if ((int) researchedTechs[i].CurrentTechnologyLevel < researchedTechs[i].Data.MaxTechnologyLevel &&
                CurrencyManager.Instance.Data.Visual > upgradeCost)
            {
                researchedTechs[i].LevelUp();
                TechLeveledEvents.Add(new Simulation.TechLeveledEvent(
                    researchedTechs[i].Data.Stat,
                    upgradeCost, (int) researchedTechs[i].CurrentTechnologyLevel));
                return;
            }
        }
    }


    /// <summary>
    /// Called when ResearchHandler finishes. It clears the wall and grind counters and unsubscribes
    /// itself so the next DoResearch adds it exactly once. After normal research it restarts in 5
    /// seconds through a DOTween delayed call. Advanced research never stopped the simulation, so
    /// nothing is restarted.
    /// </summary>
    void ResearchPerformed()
    {
        GrindForResearch = false;
        IsPerformingResearch = false;
        HasHitWall = false;
        EnemiesKilled = 0;
        EnemiesCount = 0;

        ResearchHandler.Instance.OnResearchFinishedEvent -= ResearchPerformed;

        if (!PerformAdvancedResearch)
        {
            DOVirtual.DelayedCall(5, StartSimulation);
        }
    }

    void GoldSpent(double amount)
    {
        if (IsPerformingResearch)
        {
            return;
        }

        //Store the wallet amount the moment you are buying something with.
        GoldWalletEvents.Add(new Simulation.GoldWalletEvent(CurrencyManager.Instance.Gold.Visual, amount));
    }

    void GoldEarned(double amount)
    {
        if (IsPerformingResearch)
        {
            return;
        }

        // Only gold earned after the wall counts toward GoldCount.
        if (HasHitWall)
        {
            GoldCount += amount;
        }
    }

    /// <summary>
    /// When grinding and the galaxy level meets the research minimum, research starts.
    /// EnemiesKilled is still incremented afterwards, since the research check at the top has
    /// already passed.
    /// </summary>
    void EnemyKilled()
    {
        if (IsPerformingResearch)
        {
            return;
        }

        if (GrindForResearch)
        {
            if (EnemyShipManager.Instance.LevelData.GalaxyLevel >=
                ResearchHandler.Instance.Config.MinimumResearchGalaxyLevel)
            {
                DoResearch();
            }
        }

        EnemiesKilled += 1;
    }

    [Button]
    void DoResearch()
    {
        GrindForResearch = false;
        IsPerformingResearch = true;
        ResearchHandler.Instance.OnResearchFinishedEvent += ResearchPerformed;

        double calculatedResearchDataPoints = ResearchHandler.Instance.CalculateDataPoints();
        Debug.Log("Researching data gained: " + calculatedResearchDataPoints);

        ResearchPerformedEvents.Add(
                new Simulation.ResearchPerformedEvent((int) ResearchHandler.Instance.ResearchLevel + 1,
                    calculatedResearchDataPoints));

        // Advanced research keeps the simulation subscribed; normal research unsubscribes
        // everything first and resets the time scale, which Update then leaves alone.
        if (PerformAdvancedResearch)
        {
            ResearchHandler.Instance.PerformAdvancedResearch(true);
        }
        else
        {
            StopSimulation();
            ResearchHandler.Instance.PerformResearch();
            Time.timeScale = 1;
        }
    }

    void GoldChanged()
    {
        if (IsPerformingResearch)
        {
            return;
        }

        // Must run first, because the fleet and player checks compare against FleetCaptainRoI.
        // Each later check may make one purchase, even if an earlier one already spent gold.
        CheckFleetCaptainRoI();
        CheckFleetPerkPromotionUpgrades();
        CheckFleetLevelsUpgrades();
        CheckPlayerUpgrades();
    }

    /// <summary>
    /// E.g. a next ship with next-level DPS 500 and upgrade cost 1000 gives 0.5.
    /// </summary>
    void CheckFleetCaptainRoI()
    {
        if (FleetManager.Instance.unlockedShipsCount < FleetManager.Instance.Ships.Count)
        {
            double curDPS = FleetManager.Instance.Ships[FleetManager.Instance.unlockedShipsCount].GetNextLevelShipDPS();
            FleetCaptainRoI = (float) (curDPS /
                                       FleetManager.Instance.Ships[FleetManager.Instance.unlockedShipsCount]
                                           .NextUpgradeCost);
        }
        else
        {
            double curDPS = FleetManager.Instance.Ships[FleetManager.Instance.unlockedShipsCount - 1]
                .GetNextLevelShipDPS();
            FleetCaptainRoI = (float) (curDPS /
                                       FleetManager.Instance.Ships[FleetManager.Instance.unlockedShipsCount - 1]
                                           .NextUpgradeCost);
        }
    }

    /// <summary>
    /// Walks from index unlockedShipsCount down to 0, newest ship first, skipping out-of-range
    /// indices. It buys the first affordable item: a perk in PerkUpgrade state, a promotion in
    /// Promotion state, or for a Normal ship the milestone levels plus perk within the gold
    /// fraction. Costs of zero or less are skipped.
    /// </summary>
    void CheckFleetPerkPromotionUpgrades()
    {
        double perkCost = 0;

        for (int i = FleetManager.Instance.unlockedShipsCount; i >= 0; i--)
        {
            if (i >= FleetManager.Instance.Ships.Count)
            {
                continue;
            }

            if (FleetManager.Instance.Ships[i].CurrentState == FleetShipState.PerkUpgrade)
            {
                perkCost = FleetManager.Instance.Ships[i]
                    .GetNextPerkUnlockCost();
                if (perkCost > 0 && perkCost <= CurrencyManager.Instance.Gold.Visual)
                {
                    FleetManager.Instance.Ships[i].UnlockNextPerk();
                    CurrencyManager.Instance.Gold.Decrement(perkCost);
                    return;
                }
            }
            else if (FleetManager.Instance.Ships[i].CurrentState == FleetShipState.Normal)
            {
                perkCost = FleetManager.Instance.Ships[i]
                               .GetNextPerkUnlockCost() +
                           FleetManager.Instance.Ships[i].GetUpgradeCostUntilNextMilestone();

                // E.g. gold 10000 and fraction 0.3: a combined cost of 2500 is bought, but 3500 is
                // not.
                if (perkCost > 0 && perkCost <=
                    CurrencyManager.Instance.Gold.Visual * OlderFleetShipsPerkUpgradePercentage)
                {
                    FleetManager.Instance.Ships[i].UpgradeUntilNextMilestone();

                    // Created after the milestone upgrade, so it stores the milestone level
                    // reached.
                    ShipLeveledEvents.Add(new Simulation.ShipLeveledEvent(
                            i,
                            perkCost, (int) FleetManager.Instance.Ships[i].LevelData.CurrentLevel));

                    FleetManager.Instance.Ships[i].UnlockNextPerk();

                    CurrencyManager.Instance.Gold.Decrement(perkCost);

                    return;
                }
            }
            else if (FleetManager.Instance.Ships[i].CurrentState == FleetShipState.Promotion)
            {
                perkCost = FleetManager.Instance.Ships[i].PromotionCost;

                if (perkCost > 0 && perkCost <= CurrencyManager.Instance.Gold.Visual)
                {
                    FleetManager.Instance.Ships[i].Promote();
                    CurrencyManager.Instance.Gold.Decrement(perkCost);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Walks down from the newest index and makes one purchase. A Locked ship is unlocked and
    /// raised to level 1 when affordable. A Normal ship is levelled only if its DPS gain per gold
    /// reaches FleetCaptainRoI times FleetRoI.
    /// </summary>
    void CheckFleetLevelsUpgrades()
    {
        double cost = 0;

        for (int i = FleetManager.Instance.unlockedShipsCount; i >= 0; i--)
        {
            if (i >= FleetManager.Instance.Ships.Count)
            {
                continue;
            }

            switch (FleetManager.Instance.Ships[i].CurrentState)
            {
                case FleetShipState.Locked:
                    cost = FleetManager.Instance.Ships[i].NextUpgradeCost;
                    if (cost > 0 && cost <= CurrencyManager.Instance.Gold.Visual)
                    {
                        // Recorded before the unlock and the level-up, with the price taken from
                        // the locked state.
                        ShipUnlockedEvents.Add(new Simulation.ShipUnlockedEvent(i, cost));

                        FleetManager.Instance.AddToFleet(FleetManager.Instance.Ships[i]);

                        FleetManager.Instance.Ships[i].UpgradeShip(1);

                        CurrencyManager.Instance.Gold.Decrement(cost);
                        return;
                    }

                    break;

                case FleetShipState.Normal:
                    double currentLevelDPS = FleetManager.Instance.Ships[i].GetNextLevelShipDPS();
                    double previousLevelDPS = FleetManager.Instance.Ships[i].GetCurrentShipDPS();
                    // E.g. next 120 DPS, current 100, cost 40 gives 0.5; with a captain RoI of 0.5
                    // and FleetRoI 0.8, the threshold is 0.4, so it qualifies.
                    double calculatedRoI = (currentLevelDPS - previousLevelDPS) /
                                           FleetManager.Instance.Ships[i].NextUpgradeCost;

                    if (calculatedRoI >= FleetCaptainRoI * FleetRoI)
                    {
                        // From level 10, the whole run to the next milestone is bought together
                        // with its perk, instead of one level at a time.
                        if ((int) FleetManager.Instance.Ships[i].LevelData.CurrentLevel >= 10)
                        {
                            cost = FleetManager.Instance.Ships[i].GetNextPerkUnlockCost() +
                                   FleetManager.Instance.Ships[i].GetUpgradeCostUntilNextMilestone();
                            if (cost > 0 && cost <= CurrencyManager.Instance.Gold.Visual)
                            {
                                // Recorded before the upgrade, so it holds the level the ship had
                                // before the milestone jump.
                                ShipLeveledEvents.Add(new Simulation.ShipLeveledEvent(i, cost,
                                    (int) FleetManager.Instance.Ships[i].LevelData.CurrentLevel));
                                FleetManager.Instance.Ships[i].UpgradeUntilNextMilestone();

                                FleetManager.Instance.Ships[i].UnlockNextPerk();

                                CurrencyManager.Instance.Gold.Decrement(cost);
                                return;
                            }
                        }
                        else
                        {
                            cost = FleetManager.Instance.Ships[i].NextUpgradeCost;
                            if (cost > 0 && cost <= CurrencyManager.Instance.Gold.Visual)
                            {
                                // Recorded before the upgrade, so + 1 gives the level being
                                // bought.
                                ShipLeveledEvents.Add(new Simulation.ShipLeveledEvent(i, cost,
                                    (int) FleetManager.Instance.Ships[i].LevelData.CurrentLevel + 1));
                                FleetManager.Instance.Ships[i].UpgradeShip(1);

                                CurrencyManager.Instance.Gold.Decrement(cost);
                                return;
                            }
                        }
                    }

                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Buys one level when it is affordable and its tap DPS gain per gold reaches FleetCaptainRoI
    /// times PlayerRoI. Otherwise it buys every level up to the next milestone, regardless of RoI,
    /// if that total is affordable. Player purchases add no entry to any event list.
    /// </summary>
    void CheckPlayerUpgrades()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble cost =
            GameManager.Instance.PlayerShipObject.NextUpgradeCost;
        // E.g. damage 10 to 12 at 5 taps per second gives a 10 DPS gain; at cost 50, the RoI is
        // 0.2.
        double currentLevelDamage = (GameManager.Instance.PlayerShipObject.GetNextLevelDamage() -
                GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage()) *
                                    NumberOfTapsPerSecond;

        double calculatedRoI = currentLevelDamage / cost;

        if (cost <= CurrencyManager.Instance.Gold.Visual && calculatedRoI >= FleetCaptainRoI * PlayerRoI)
        {
            GameManager.Instance.PlayerShipObject.Upgrade(1);
            CurrencyManager.Instance.Gold.Decrement(cost);
        }
        else if (GameManager.Instance.PlayerShipObject.LevelsUntilNextMilestone > 0)
        {
            cost = GameManager.Instance.PlayerShipObject
                .GetUpgradeCostsForSpecificLevels(GameManager.Instance.PlayerShipObject.LevelsUntilNextMilestone);

            if (cost <= CurrencyManager.Instance.Gold.Visual)
            {
                GameManager.Instance.PlayerShipObject.Upgrade(GameManager.Instance.PlayerShipObject
                    .LevelsUntilNextMilestone);
                CurrencyManager.Instance.Gold.Decrement(cost);
            }
        }
    }

    /// <summary>
    /// Buys the first ability, in list order, that is affordable and whose unlock level the player
    /// ship has reached. It records an unlock for a Locked ability and a level event otherwise,
    /// then stops after one purchase.
    /// </summary>
    void CheckAbilityUpgrades()
    {
        double cost = 0;

        for (int i = 0; i < AbilityManager.Instance.Abilities.Count; i++)
        {
            cost = AbilityManager.Instance.Abilities[i].UpgradeCost;
            if (cost <= CurrencyManager.Instance.Gold.Visual &&
                (int) GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel >=
                (int) AbilityManager.Instance.Abilities[i].UnlockLevel)
            {
                if (AbilityManager.Instance.Abilities[i].CurrentAbilityState == AbilityState.Locked)
                {
                    AbilityUnlockedEvents.Add(new Simulation.AbilityUnlockedEvent(i, cost));
                }
                else
                {
                    AbilityLeveledEvents.Add(new Simulation.AbilityLeveledEvent(i, cost,
                        (int) AbilityManager.Instance.Abilities[i].CurrentLevel + 1));
                }

                AbilityManager.Instance.Abilities[i].Upgrade();
                CurrencyManager.Instance.Gold.Decrement(cost);
                return;
            }
        }
    }

    /// <summary>
    /// Settles each spawn without combat. A boss slower than the time limit switches the boss state
    /// and marks the wall, without recording a kill. A normal spawn while avoiding the boss retries
    /// it once PotentialDPS reaches the last boss's TargetDPS. Every other enemy is recorded as
    /// killed and destroyed.
    /// </summary>
    void EnemySpawned()
    {
        if (IsPerformingResearch)
        {
            return;
        }

        if (HasHitWall)
        {
            EnemiesCount += 1;
            if (EnemiesCount > ForcedResearchedCap)
            {
                GrindForResearch = true;
            }
        }

        PotentialDPS = FleetManager.Instance.EffectiveDPS +
                       GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage() * NumberOfTapsPerSecond;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble health = EnemyShipManager.Instance.MaximumHealth;
        // Seconds needed to kill this enemy: e.g. health 7000 at 100 DPS gives 70.
        double decelerationTime = health / PotentialDPS;

        switch (EnemyShipManager.Instance.CurrentEnemyType)
        {
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                TargetDPS = health / RequiredTimeToKillBoss;

                if (decelerationTime > RequiredTimeToKillBoss)
                {
                    // E.g. a 35 second limit with percentage 1.5 gives 52.5; a 70 second kill
                    // passes. Grinding starts when the next ship costs more kills' worth of gold
                    // than allowed.
                    if (decelerationTime > RequiredTimeToKillBoss * ResearchRequirementDPSPercentage)
                    {
                        double goldRequiredForNextShip =
                            FleetManager.Instance.GetGoldRequiredToUnlockNextShip();

                        double actualGoldValue = EnemyShipManager.Instance.GetEnemyShipGoldValue();

                        double fleetShipDemmandPercentage = goldRequiredForNextShip / actualGoldValue;

                        if (fleetShipDemmandPercentage > GrindRequirementForNextFleetShip)
                        {
                            GrindForResearch = true;
                        }
                    }

                    if (decelerationTime > RequiredTimeToKillBoss)
                    {
                        EnemyShipManager.Instance.ToggleBossState();

                        // Only the first failure resets the counters, so the wall's gold and spawn
                        // counts keep growing across repeated boss failures.
                        if (!HasHitWall)
                        {
                            HasHitWall = true;
                            GoldCount = 0;
                            EnemiesCount = 0;
                        }

                        return;
                    }
                }

                break;

            default:
                if (EnemyShipManager.Instance.AvoidingBoss)
                {
                    if (!HasHitWall)
                    {
                        HasHitWall = true;
                    }

                    if (PotentialDPS >= TargetDPS)
                    {
                        EnemyShipManager.Instance.ToggleBossState();

                        if (HasHitWall)
                        {
                            GoldCount = 0;
                            EnemiesCount = 0;
                            HasHitWall = false;
                        }

                        GrindForResearch = false;

                        return;
                    }
                }

                break;
        }

        // Adds one second to every kill, e.g. a 4 second kill becomes 5.
        decelerationTime += 1;

        GameTime += decelerationTime;
        TimeTakenToKillLastEnemy = decelerationTime;
        EnemiesKilledEvents.Add(new Simulation.EnemyKilledEvent(decelerationTime,
            EnemyShipManager.Instance.GetEnemyShipGoldWithMultiplier()));
        // The enemy is removed directly, and its gold with multiplier has already been stored in
        // the event above.
        EnemyShipManager.Instance.DestroyCurrentShip(false);
    }

    /// <summary>
    /// Unity calls this on exit. It writes one CSV file for each of the ten lists.
    /// </summary>
    void OnApplicationQuit()
    {
        if (!IsSimulated)
        {
            return;
        }

        WriteEvents(nameof(EnemiesKilledEvents), EnemiesKilledEvents);
        WriteEvents(nameof(MainShipLeveledEvents), MainShipLeveledEvents);
        WriteEvents(nameof(ShipUnlockedEvents), ShipUnlockedEvents);
        WriteEvents(nameof(ShipLeveledEvents), ShipLeveledEvents);
        WriteEvents(nameof(AbilityUnlockedEvents), AbilityUnlockedEvents);
        WriteEvents(nameof(AbilityLeveledEvents), AbilityLeveledEvents);
        WriteEvents(nameof(GoldWalletEvents), GoldWalletEvents);
        WriteEvents(nameof(ResearchPerformedEvents), ResearchPerformedEvents);
        WriteEvents(nameof(TechUnlockedEvents), TechUnlockedEvents);
        WriteEvents(nameof(TechLeveledEvents), TechLeveledEvents);
    }

    /// <summary>
    /// One CSV file a list in SaveLocation, named FileName_List.csv, one event a line with the cells
    /// of its GetExcelRows.
    /// </summary>
    void WriteEvents(string listName, IEnumerable<Simulation.EventBase> events)
    {
        // File.WriteAllLines overwrites any existing file. E.g. FileName "run" and list
        // GoldWalletEvents give run_GoldWalletEvents.csv in SaveLocation.
        File.WriteAllLines(Path.Combine(SaveLocation, FileName + "_" + listName + ".csv"),
            events.Select(item => string.Join(",", item.GetExcelRows())));
    }
}
