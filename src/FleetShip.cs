/*
 * Runs one allied fleet ship in a Unity scene: it levels up, unlocks a perk at each level
 * milestone, can be promoted, goes through timed repairs, and fires projectiles on a randomized
 * cooldown. Init wires LevelData's level-change event to Recalculate and CheckState, builds the
 * perks and sets the first state. CheckState derives CurrentState from level, remaining repair
 * time, perk levels and promotion level, and the upgrade, perk and promotion methods call it
 * before refreshing costs and fleet DPS. Damage and costs come from LevelData scaled by
 * GameManager variables, TechnologyHandler and an upgrade discount. Update drives the local repair
 * countdown and firing each frame, and DOTween handles fades and warp motion.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using UnityEngine;

public class FleetShip : BaseShip
{
    /// <summary>
    /// Compared with FleetManager.newShipIndex in SetPosition, so the matching ship is made fully
    /// transparent until Appear fades it in.
    /// </summary>
    public int ShipIndex;

    public CommonFleetData CommonConfig;
    public SpriteRenderer RenderData;
    public FleetShipShootingInfo ShootingData;
    public FleetShipLevelInfo LevelData;
    /// <summary>
    /// Filled in Init with one perk per perk entry in the fleet data. CheckState and UnlockNextPerk
    /// index it by milestone position, so it needs at least FleetUpgradeMilestones.Length entries.
    /// </summary>
    public List<FleetShipUpgradePerk> Perks;
    public FleetUpgradeStrip UIComponent;

    [SerializeField] private Sprite darkTexture;
    /// <summary>
    /// Captured in Awake, before SetPosition can swap in darkTexture, so the original sprite can be
    /// restored later.
    /// </summary>
    private Sprite defaultTexture;
    private Sequence fleetTweener;
    [ReadOnly] private DateTime _repairStartTime;
    private float _totalRepairSeconds;
    /// <summary>
    /// Recorded in Init and again in each SetPosition call. ResetAfterWarp restores position and
    /// scale from these, and FaceEnemy turns back to defaultRotation.
    /// </summary>
    private Vector3 defaultPosition;
    private Vector3 defaultScale;
    private Quaternion defaultRotation;
    private SpaceFloat floater;
    [SerializeField] private Transform _exhaustPosition;

    public delegate void ShipDamageChangeEvent();
    /// <summary>
    /// Static, so one handler list is shared by every ship. It is raised after upgrades, perk
    /// unlocks and promotions.
    /// </summary>
    public static ShipDamageChangeEvent OnShipDamageChanged;

    public delegate void ShipPerkUpgradeEvent();
    public ShipPerkUpgradeEvent OnPerkUnlockedEvent;

    public delegate void ShipPromotionEvent();
    public ShipPromotionEvent OnShipPromotionEvent;

    /// <summary>
    /// Checked first in Update, so while it is set the local repair countdown also stops, not just
    /// firing.
    /// </summary>
    public bool StopFiring;

    #region Properties

    [ReadOnly] public string Name { get; private set; }
    [ReadOnly] public string Description { get; private set; }
    [ReadOnly] public Sprite Icon { get; private set; }

    [ReadOnly] public FleetShipState CurrentState { get; private set; }

    /// <summary>
    /// Counts perks whose Level is above the current PromotionLevel, meaning perks claimed since
    /// the last promotion. It also serves as the index of the next unclaimed milestone. Example:
    /// PromotionLevel 0 and perk levels [1,1,0] give 2.
    /// </summary>
    [ReadOnly]
    public int UnlockedPerksThisPromotion
    {
        get
        {
            var unlockCounter = 0;

            for (var i = 0; i < Perks.Count; i++)
            {
                if (Perks[i].Level > LevelData.PromotionLevel)
                {
                    unlockCounter++;
                }
            }

            return unlockCounter;
        }
    }

    /// <summary>
    /// The ship bonus and the global multiplier are added, not multiplied. Example: base 1, ship
    /// bonus 1.0 and global 0.5 give 1.5 attacks per second.
    /// </summary>
    [ReadOnly] public float AttacksPerSecond => BaseAttacksPerSecond * (Singleton<GameManager>.Instance.Variables.FleetShipBonus[this].AttackSpeed.Value + Singleton<GameManager>.Instance.Variables.AllASMultiplier.Value);

    [ReadOnly] public ObscuredDouble NextUpgradeCost { get; private set; }
    [ReadOnly] public ObscuredDouble NextMilestoneCost { get; private set; }
    [ReadOnly] public ObscuredDouble PromotionCost => LevelData.PromotionBaseCost;

    [ReadOnly] public float BaseAttacksPerSecond { get; private set; }
    [ReadOnly] public float AttackSpeedVariance { get; private set; }
    [ReadOnly] public float CurrentCooldown { get; private set; }
    [ReadOnly] public bool IsDeactivated { get; private set; }
    [ReadOnly] public bool ShootTrigger { get; private set; }


    public DateTime repairStartTime
    {
        get { return _repairStartTime; }
        // Every assignment draws a new random duration and recomputes RepairTimeLeft. When
        // FinishRepair assigns DateTime.MinValue, the end time lies far in the past, so
        // RepairTimeLeft clamps to 0.
        set
        {
            _repairStartTime = value;
            _totalRepairSeconds = UnityEngine.Random.Range(0.5f, 1.5f) * 60;
            CalculateRepairTime();
        }
    }

    [ReadOnly] public float RepairTimeLeft { get; private set; }

    /// <summary>
    /// Whole minutes, rounded, times two. Example: 75 s gives 1.25, which rounds to 1, so the cost
    /// is 2. Anything under 30 s gives 0.
    /// </summary>
    public int RepairCost { get { return Mathf.RoundToInt(RepairTimeLeft / 60f) * 2; } }

    public Vector3 exhaustPosition => _exhaustPosition.position;

    #endregion

    private void Awake()
    {
        defaultTexture = RenderData.sprite;
    }

    public void Init(CommonFleetData commonData, FleetShipData fleetData, GameObject projectilePrefab)
    {
        CommonConfig = commonData;

        Name = fleetData.Name;
        Description = fleetData.Description;
        Icon = fleetData.UIIcon;

        // From here on, every level change reported by LevelData recomputes the cached costs and
        // the state.
        LevelData.LevelChangedEvent += Recalculate;
        LevelData.LevelChangedEvent += CheckState;

        for (int i = 0; i < fleetData.Data.Perks.Count; i++)
        {
            FleetShipUpgradePerk myPerk = new FleetShipUpgradePerk(this);
            myPerk.statType = fleetData.Data.Perks[i].StatType;
            myPerk.Amount = fleetData.Data.Perks[i].Amount;
            Perks.Add(myPerk);
        }

        LevelData.Init(
            fleetData.Data.BaseCost,
            fleetData.Data.PromotionBaseCost,
            fleetData.Data.BaseDamage,
            fleetData.Data.PromotionBaseDamage,
            commonData.UpgradeCostCoefficient,
            commonData.PromotionUpgradeCostCoefficient,
            commonData.DamageIncrementCoefficient,
            commonData.PromotionDamageIncrementCoefficient,
            commonData.BaseCriticalRate,
            commonData.BaseCriticalDamageMultiplier
            );

        // Requires a child transform named "ShootingPosition"; it is the only firing point passed
        // in.
        ShootingData.Init(new[] { transform.Find("ShootingPosition").gameObject }, projectilePrefab, commonData.ProjectileSpeed);

        // Level 0 means the ship is not owned yet.
        if (LevelData.CurrentLevel == 0)
        {
            CurrentState = FleetShipState.Locked;
        }
        else
        {
            CurrentState = FleetShipState.Normal;
        }

        BaseAttacksPerSecond = commonData.BaseAttacksPerSecond;
        // The first delay uses a 0–2 factor, wider than the 0.9–1.1 that TriggerCooldown sets for
        // later shots, so ships start out of step with each other.
        AttackSpeedVariance = UnityEngine.Random.Range(0f, 2f);
        defaultPosition = transform.position;
        defaultScale = transform.localScale;
        floater = GetComponent<SpaceFloat>();
        ShootTrigger = false;
    }

    /// <summary>
    /// IsDeactivated blocks all of Update. It is separate from the Deactivated state used for
    /// repairs.
    /// </summary>
    public void ReEnableShip()
    {
        IsDeactivated = false;
        floater.ResumeFloat();
    }

    public void DisableShip()
    {
        floater.StopFloat();
        IsDeactivated = true;
    }

    public void UpgradeShip(int levels = 1)
    {
        LevelData.IncrementLevel(levels);
        Singleton<FleetManager>.Instance.CalculateFleetDPS();
        OnShipDamageChanged?.Invoke();
    }

    /// <summary>
    /// Moves straight to the level of the next unclaimed milestone, or to the promotion milestone
    /// once all are claimed. Example: milestones [10,25,50], one perk claimed, level 12 adds 13
    /// levels. Unlike UpgradeShip, it does not recompute fleet DPS or raise OnShipDamageChanged.
    /// </summary>
    public void UpgradeUntilNextMilestone()
    {
        if (UnlockedPerksThisPromotion < CommonConfig.FleetUpgradeMilestones.Length)
        {
            LevelData.IncrementLevel(CommonConfig.FleetUpgradeMilestones[UnlockedPerksThisPromotion] - LevelData.CurrentLevel);
        }
        else
        {
            LevelData.IncrementLevel(CommonConfig.PromotionLevelMilestone - LevelData.CurrentLevel);
        }
    }

    /// <summary>
    /// Assigning the server time starts a 30–90 s repair with RepairTimeLeft above zero. CheckState
    /// then switches to Deactivated, hides the sprite and subscribes UpdateRepairTimer.
    /// </summary>
    public void Deactivate()
    {
        repairStartTime = Singleton<TimeManager>.Instance.ServerTime;
        CheckState();
    }

    /// <summary>
    /// Runs on each server time update while subscribed. It resets RepairTimeLeft from server time,
    /// replacing the countdown Update keeps in between.
    /// </summary>
    private void UpdateRepairTimer()
    {
        if (CurrentState == FleetShipState.Deactivated)
        {
            CalculateRepairTime();

            if (RepairTimeLeft <= 0)
            {
                FinishRepair();
            }
        }
    }


    private void CalculateRepairTime()
    {
        // The random duration of 30 to 90 seconds is drawn once when repairStartTime is assigned,
        // so each recalculation keeps the same end time. Assigning repairStartTime also calls this.
        var repairEndTime = repairStartTime.AddSeconds(_totalRepairSeconds);
        var timeUntilRepairEnd = repairEndTime.Subtract(Singleton<TimeManager>.Instance.ServerTime);
        RepairTimeLeft = Mathf.Max((float)timeUntilRepairEnd.TotalSeconds, 0);
    }

    /// <summary>
    /// Clearing the start time must come before CheckState so RepairTimeLeft is 0 and the state
    /// leaves Deactivated. The handler is then removed so the timer stops.
    /// </summary>
    public void FinishRepair()
    {
        repairStartTime = DateTime.MinValue;
        RenderData.enabled = true;
        CheckState();
        Singleton<TimeManager>.Instance.OnServerTimeReceivedEvent -= UpdateRepairTimer;
    }


    /// <summary>
    /// Checks in priority order: Locked, Deactivated, a pending perk, then Promotion or Maxed at
    /// the promotion milestone, and otherwise Normal.
    /// </summary>
    public void CheckState()
    {
        if (LevelData.CurrentLevel == 0)
        {
            CurrentState = FleetShipState.Locked;

            return;
        }

        if (RepairTimeLeft > 0)
        {
            // Subscribes only when entering Deactivated, so repeated checks during a repair do not
            // add the handler again.
            if(CurrentState != FleetShipState.Deactivated)
                Singleton<TimeManager>.Instance.OnServerTimeReceivedEvent += UpdateRepairTimer;

            CurrentState = FleetShipState.Deactivated;
            RenderData.enabled = false;

            return;
        }

        CurrentState = FleetShipState.Normal;

        // Milestone i is pending when its level has been reached but perk i has not been raised
        // past PromotionLevel. Example: milestones [10,25], PromotionLevel 0, level 26, perk
        // levels [1,0]: index 1 is pending.
        for (int i = 0; i < CommonConfig.FleetUpgradeMilestones.Length; i++)
        {
            if (LevelData.CurrentLevel >= CommonConfig.FleetUpgradeMilestones[i] && Perks[i].Level <= LevelData.PromotionLevel)
            {
                CurrentState = FleetShipState.PerkUpgrade;

                return;
            }
        }

        // Promotion is offered only at PromotionLevel 0. At any later promotion level the ship
        // shows as Maxed once it reaches the milestone.
        if (LevelData.CurrentLevel >= CommonConfig.PromotionLevelMilestone)
        {
            if (LevelData.PromotionLevel == 0)
            {
                CurrentState = FleetShipState.Promotion;
                return;
            }

            CurrentState = FleetShipState.Maxed;
        }
    }

    public double GetNextPerkUnlockCost()
    {
        if (UnlockedPerksThisPromotion < CommonConfig.FleetUpgradeMilestones.Length) return GetMilestoneUpgradeCost(UnlockedPerksThisPromotion);

        return PromotionCost;
    }

    /// <summary>
    /// Claims the lowest pending milestone by calling Activate on its perk with that perk's Level
    /// plus one. CheckState runs before Recalculate, and if nothing is pending only the state is
    /// refreshed.
    /// </summary>
    public void UnlockNextPerk()
    {
        for (int i = 0; i < CommonConfig.FleetUpgradeMilestones.Length; i++)
        {
            if (LevelData.CurrentLevel >= CommonConfig.FleetUpgradeMilestones[i] && Perks[i].Level <= LevelData.PromotionLevel)
            {
                Perks[i].Activate(Perks[i].Level + 1);

                CheckState();
                Recalculate();
                Singleton<FleetManager>.Instance.CalculateFleetDPS();

                OnPerkUnlockedEvent?.Invoke();
                OnShipDamageChanged?.Invoke();

                return;
            }
        }

        CheckState();
    }

    /// <summary>
    /// Raising PromotionLevel and dropping back to level 1 means perks claimed before this point no
    /// longer count as claimed this promotion. Their milestones become pending again as the level
    /// climbs.
    /// </summary>
    public void Promote()
    {
        LevelData.PromotionLevel += 1;
        LevelData.SetLevel(1);

        CheckState();
        Recalculate();
        Singleton<FleetManager>.Instance.CalculateFleetDPS();

        OnShipPromotionEvent?.Invoke();
        OnShipDamageChanged?.Invoke();
    }

    /// <summary>
    /// Clears IsDeactivated, so a spawned ship can fire again.
    /// </summary>
    public override void Spawn()
    {
        HasSpawned = true;
        RenderData.enabled = true;

        floater.StartFloat();

        if (IsDeactivated)
        {
            IsDeactivated = false;
        }
    }

    public override void Despawn(bool destroy = true)
    {
        HasSpawned = false;
        RenderData.enabled = false;

        floater.StopFloat();
    }

    /// <summary>
    /// Full reset: perks deactivated and zeroed, promotion and level set to 0, state Locked, UI
    /// reset, then hidden.
    /// </summary>
    public void PerformResearch()
    {
        for(var i = 0; i < Perks.Count; ++i)
        {
            Perks[i].Deactivate();
            Perks[i].Level = 0;
        }

        CurrentState = FleetShipState.Locked;

        LevelData.PromotionLevel = 0;
        LevelData.SetLevel(0);

        UIComponent.Reset();

        Despawn();
    }

    private void Update()
    {
        if (StopFiring) return;
        if (!HasSpawned) return;
        if (Singleton<GameManager>.Instance.IsPaused) return;
        if (IsDeactivated) return;

        if(CurrentState == FleetShipState.Deactivated )
        {
            // Counts down locally between server time updates, and ends the repair without waiting
            // for the server.
            RepairTimeLeft -= Time.deltaTime;

            if (RepairTimeLeft <= 0)
            {
                FinishRepair();
            }
            return;
        }

        
        if (!ShootTrigger)
        {
            CurrentCooldown += Time.deltaTime;
            // The threshold is variance divided by attack rate. Example: 2 attacks per second and
            // variance 1.0 give 0.5 s.
            if (CurrentCooldown >= AttackSpeedVariance / AttacksPerSecond)
            {
                ShootTrigger = true;
            }
        }

        // Checked again so a trigger set above fires in the same frame.
        if (ShootTrigger)
        {
            Shoot();
        }
    }

    public void Shoot()
    {
        if (!HasSpawned) return;


        // A critical hit happens when the capped rate is at least a random value in [0,1], so a
        // rate of 1 always crits. Critical damage is level damage times the critical multiplier.
        if(GetTotalCriticalRate() >= UnityEngine.Random.Range(0f, 1.0f))
        {
            ShootingData.Shoot(transform.localScale.x, GetCurrentLevelDamage() * GetShipCriticalDamageMultiplier(), isCrit: true);
        }
        else
        {
            ShootingData.Shoot(transform.localScale.x, GetCurrentLevelDamage(), isCrit: false);
        }
        
        TriggerCooldown();
    }

    public void TriggerCooldown()
    {
        ShootTrigger = false;
        // After the first shot, each cooldown is the base interval ±10%.
        AttackSpeedVariance = UnityEngine.Random.Range(0.9f, 1.1f);
        CurrentCooldown = 0;
    }

    /// <summary>
    /// Floating is stopped while the transform is moved, and the new position, rotation and scale
    /// become the defaults that later warp resets return to.
    /// </summary>
    public void SetPosition(AllyPosition positionData, bool changeToDark)
    {
        floater.StopFloat();

        transform.position = positionData.position;
        transform.rotation = positionData.rotation;
        transform.localScale = positionData.scale;
        
        if(changeToDark)
        {
            RenderData.sprite = darkTexture;
        }
        else
        {
            RenderData.sprite = defaultTexture;
        }

        if(Singleton<FleetManager>.Instance.newShipIndex == ShipIndex)
        {
            // Alpha 0 keeps the new ship invisible until Appear fades it to 1.
            RenderData.color = new Color(255, 255, 255, 0);
        }

        defaultRotation = transform.rotation;
        defaultPosition = transform.position;
        defaultScale = transform.localScale;

        floater.StartFloat();
    }

    public void Appear()
    {
        RenderData.DOFade(1, 0.5f);
    }

    public void Disappear()
    {
        RenderData.DOFade(0, 0.35f);
    }

    /// <summary>
    /// A running warp is completed first so the ship starts from its end state. The random offset
    /// of up to 0.5 s, added to both the move delay and the Y-scale insert time, staggers ships.
    /// </summary>
    public void DoWarp(float boostTargetY, float boostDuration, float scaleDelay)
    {
        if (fleetTweener != null && fleetTweener.IsPlaying())
        {
            fleetTweener.Complete();
        }

        float randomVariance = UnityEngine.Random.Range(0,0.5f);

        fleetTweener = DOTween.Sequence();
        fleetTweener.Append(transform.DOMoveY(boostTargetY, boostDuration).SetDelay(0.25f + randomVariance));
        fleetTweener.Insert(scaleDelay + randomVariance, transform.DOScaleY(1.5f, 0.167f));
    }

    /// <summary>
    /// Rotation is not restored, only position and scale.
    /// </summary>
    public void ResetAfterWarp()
    {
        fleetTweener.Kill();

        transform.position = defaultPosition;
        transform.localScale = defaultScale;
    }

    private void FaceEnemy()
    {
        transform.DORotateQuaternion(defaultRotation, 0.1f);
    }

    private void FaceForward()
    {
        transform.DORotate(Vector3.zero, 0.1f);
    }

    private void Recalculate()
    {
        NextMilestoneCost = GetNextPerkUnlockCost();
        NextUpgradeCost = GetNextUpgradeCost();
    }

    /// <summary>
    /// Summed, then capped at 1. Example: 0.05 base, 0.1 ship bonus and 0.02 global give 0.17.
    /// </summary>
    public float GetTotalCriticalRate()
    {
        return Mathf.Min(1, (float)LevelData.BaseCriticalRate + Singleton<GameManager>.Instance.Variables.FleetShipBonus[this].CriticalRate.Value + Singleton<GameManager>.Instance.Variables.AllCriticalRate.Value);
    }

    /// <summary>
    /// Computed as (ship + all damage) × (tech + tech fleet) × premium. Example: (1 + 0.5) × (1 +
    /// 0) × 2 gives 3.
    /// </summary>
    public float Multipliers
    {
        get
        {
            return (Singleton<GameManager>.Instance.Variables.FleetShipBonus[this].DamageMultiplier.Value + Singleton<GameManager>.Instance.Variables.AllDamageMultiplier.Value)
                * (Singleton<TechnologyHandler>.Instance.TechDamageMultiplier + Singleton<GameManager>.Instance.Variables.TechFleetShipDamageMultiplier.Value)
                * Singleton<GameManager>.Instance.Variables.PremiumDamageMultiplier.Value;
        }
    }

    public double GetCurrentLevelDamage()
    {
        return LevelData.CurrentLevelDamage * Multipliers;
    }

    public double GetNextLevelDamage()
    {
        return LevelData.NextLevelDamage * Multipliers;
    }

    public double GetDamageAfterSpecificLevels(int levels)
    {
        return LevelData.GetDamageAfterLevels(levels) * Multipliers;
    }

    public double DamageChange()
    {
        return GetNextLevelDamage() - GetCurrentLevelDamage();
    }

    public float GetShipCriticalDamageMultiplier()
    {
        return LevelData.BaseCriticalDamageMultiplier + Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.Value;
    }


    /// <summary>
    /// The cost of one level at the milestone's level, times the milestone multiplier.
    /// </summary>
    public double GetMilestoneUpgradeCost(int milestoneIndex)
    {
        return GetUpgradeCost(CommonConfig.FleetUpgradeMilestones[milestoneIndex]) * CommonConfig.FleetUpgradeMilestoneCostMultiplier;
    }

    public double GetNextUpgradeCost()
    {
        return GetUpgradeCost(LevelData.CurrentLevel);
    }

    public double GetUpgradeCostUntilNextMilestone()
    {
        if (UnlockedPerksThisPromotion < CommonConfig.FleetUpgradeMilestones.Length)
        {
            return GetUpgradeCostsForSpecificLevels(CommonConfig.FleetUpgradeMilestones[UnlockedPerksThisPromotion] - LevelData.CurrentLevel);
        }

        return GetUpgradeCostsForSpecificLevels(CommonConfig.PromotionLevelMilestone - LevelData.CurrentLevel);
    }

    /// <summary>
    /// Counts the levels affordable with current gold. With a the next level's cost and r the cost
    /// coefficient, it solves a(r^n − 1)/(r − 1) ≤ gold for n. The result is floored and capped at
    /// the levels left before the promotion milestone. Example: a=100, r=1.1, gold 1000 give
    /// ln2/ln1.1 ≈ 7.27, so 7.
    /// </summary>
    public int MaxUpgradeLevelsPossible()
    {
        //a = x * (r^n-1)/r-1 < y
        //ar^n-1 = y / r-1 + 1
        //n = log(1 + ((r-1) * y / a)) / log r

        double LHS = ((LevelData.PromotionLevel == 0 ? LevelData.CostCoefficient : LevelData.PromotionCostCoefficient) - 1) * Singleton<CurrencyManager>.Instance.Gold.Visual / GetNextUpgradeCost();

        double numerator = Math.Log(1 + LHS);

        double denominator = Math.Log(LevelData.PromotionLevel == 0 ? LevelData.CostCoefficient : LevelData.PromotionCostCoefficient);

        return Math.Min((int)Math.Floor(numerator / denominator), CommonConfig.PromotionLevelMilestone - LevelData.CurrentLevel);
    }

    /// <summary>
    /// Geometric series starting from the next upgrade cost. Example: cost 100, coefficient 1.1 and
    /// 3 levels give 100 × 0.331 / 0.1 = 331.
    /// </summary>
    public double GetUpgradeCostsForSpecificLevels(int numberOfLevels)
    {
        if (LevelData.PromotionLevel == 0)
        {
            return GetNextUpgradeCost() * ((Math.Pow(LevelData.CostCoefficient, numberOfLevels) - 1) / (LevelData.CostCoefficient - 1));
        }

        return GetNextUpgradeCost() * ((Math.Pow(LevelData.PromotionCostCoefficient, numberOfLevels) - 1) / (LevelData.PromotionCostCoefficient - 1));
    }

    private double GetUpgradeCost(int specificLevel)
    {

        // The discounted multiplier never goes below 0.02. Example: a 0.99 discount still pays 2%.
        return LevelData.GetUpgradeCostAtLevel(specificLevel) * Mathf.Max(0.02f, 1 - Singleton<GameManager>.Instance.Variables.UpgradeDiscount.Value);
    }

    //================================================================
    //
    //      DPS Changes
    //
    //================================================================

    public double GetCurrentShipDPS()
    {
        // Uses non-critical damage only, so critical hits are not reflected in these DPS figures.
        return AttacksPerSecond * GetCurrentLevelDamage();
    }

    public double GetNextLevelShipDPS()
    {
        return AttacksPerSecond * GetNextLevelDamage();
    }

    public double GetDPSChange()
    {
        return AttacksPerSecond * DamageChange();
    }

    public double GetSpecificLevelShipDPS(int level)
    {
        return AttacksPerSecond * GetDamageAfterSpecificLevels(level);
    }
}
