/*
 * Models the player's ship: its level sets damage, upgrade cost, visible parts and the turrets
 * that fire. Init must run first, since it creates the health data, the central turret and the
 * SpaceFloat reference that later calls use. Spawn tweens the ship into place, and onSpawnComplete
 * then subscribes to taps and enemy events. Each tap calls Shoot, which fires the turrets in turn
 * from a queue that SetRenderer rebuilds. Every shot adds its damage to a two-second running total
 * that CalculateDPS later takes back out, and enemy events switch health regeneration between a
 * default and a fast rate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShip : BaseShip
{
    public delegate void OnPlayerShipSpawned();

    public PlayerShipConfig Config;

    [ReadOnly]
    public PlayerShipLevelInfo LevelData;

    public UpgradePlayerShip uiComponent;
    public PlayerShipPart[] parts;

    public GameObject partsParent;

    public GameObject[] exhausts;

    public ShieldController shield;

    [ReadOnly]
    public PlayerHealthInfo HealthData;

    [ReadOnly]
    public float ProjectileSpeed
    {
        // Reads the speed of the turret at the head of the queue, so the value can change after
        // every shot as Shoot rotates the queue; it is 1 while SetRenderer has queued no turrets.
        get
        {
            if (ActiveTurrets.Count > 0)
            {
                return ActiveTurrets.Peek().ProjectileSpeed;
            }
            return 1f;
        }
    }

    [SerializeField]
    private float rotationSpeed = 5f;

    [SerializeField]
    private Transform droneParent;

    public ParticleSystem ResearchEffect;

    public ParticleSystem AdvancedResearchEffect;


    [SerializeField]
    private float shipYPos = -3.4f;

    [SerializeField]
    private Transform topTarget;

    [SerializeField]
    private Transform bottomTarget;


    [SerializeField]
    private GameObject[] turretProjectilePrefabs;

    [ReadOnly]
    private int _turretIndex = 0;

    /// <summary>
    /// Holds one entry per visible part that has turrets, in part order. Shoot dequeues the head,
    /// fires it and enqueues it again, so the turrets fire round-robin.
    /// </summary>
    [ReadOnly]
    private Queue<PlayerShipShootingInfo> ActiveTurrets = new Queue<PlayerShipShootingInfo>();

    [SerializeField]
    private GameObject doubleAtkProjectilePrefab;

    [ReadOnly]
    public ObscuredDouble NextUpgradeCost { get; private set; }

    /// <summary>
    /// Sum of the damage from every shot in the past two seconds; each shot's CalculateDPS
    /// coroutine adds its amount and later subtracts it.
    /// </summary>
    [ReadOnly]
    private ObscuredDouble DamageInLastTwoSeconds;

    [ReadOnly]
    public bool IsDoubleAttackActive = false;

    /// <summary>
    /// Starts at defaultRegenRate in Init, goes to fastRegenRate when an enemy is killed, a boss
    /// fight fails or the fight button is pressed, and goes back to default when an enemy spawns.
    /// </summary>
    [ReadOnly]
    private float _regenRate = 0f;

    [SerializeField]
    private float defaultRegenRate = 0.05f;

    [SerializeField]
    private float fastRegenRate = 2.5f;

    [ReadOnly]
    private SpaceFloat floater;

    [ReadOnly]
    private PlayerShipShootingInfo CentralTurret;

    /// <summary>
    /// Raised at the end of onSpawnComplete, once the ship has reached its position and input is
    /// live.
    /// </summary>
    public OnPlayerShipSpawned OnPlayerShipSpawnedEvent;

    /// <summary>
    /// Counts how many milestone levels the current level has reached; e.g. milestones [10, 25, 50]
    /// at level 30 give 2. SetRenderer uses this count to decide how many parts to show.
    /// </summary>
    public int UpgradesUnlocked
    {
        get
        {
            int ret = 0;
            for (int i = 0; i < Config.LevelsForMultiplier.Count; i++)
            {
                if (LevelData.CurrentLevel >= Config.LevelsForMultiplier[i])
                    ret++;
            }

            return ret;
        }
    }

    public int TurretIndex
    {
        get
        {
            return _turretIndex;
        }

        set
        {
            // Any value past the last queued turret wraps to 0 instead of being clamped; with 3
            // turrets, setting 3 or 7 both give 0.
            if (value > ActiveTurrets.Count - 1)
            {
                _turretIndex = 0;
            }
            else
            {
                _turretIndex = value;
            }
        }
    }

    private int _activeParts = 0;

    public int activeParts
    {
        get
        {
            return _activeParts;
        }
    }

    public double Multipliers
    {
        get
        {
            // Adds the bonuses within each group and multiplies across the groups: (ship damage
            // bonus + all-damage bonus) × (tech multiplier + tech ship multiplier) × premium
            // multiplier.
            return (Singleton<GameManager>.Instance.Variables.PlayerShipBonus.DamageMultiplier.Value
                + Singleton<GameManager>.Instance.Variables.AllDamageMultiplier.Value)
                * (Singleton<TechnologyHandler>.Instance.TechDamageMultiplier +
                    Singleton<GameManager>.Instance.Variables.TechPlayerShipDamageMultiplier.Value) * Singleton<GameManager>.Instance.Variables.PremiumDamageMultiplier.Value;
        }
    }

    public double OtherMultiplier
    {
        get
        {
            // The base grows linearly with level: level 20 with PerLevelDamageMultiplier 5 gives 1
            // + 100/100 = 2. Each milestone reached then multiplies it, so milestones [10, 25]
            // with multipliers [2, 3] leave 2 × 2 = 4 at level 20.
            double ret = 1f + (LevelData.CurrentLevel * Config.PerLevelDamageMultiplier) / 100f;
            for (int i = 0; i < Config.LevelsForMultiplier.Count; i++)
            {
                if (LevelData.CurrentLevel >= Config.LevelsForMultiplier[i])
                {
                    ret *= Config.MultipliersOnLevels[i];
                }
            }

            return ret;
        }
    }

    public double FleetDPS
    {
        get
        {
            return fleetDPSMulitplier * Singleton<FleetManager>.Instance.EffectiveDPS;
        }
    }

    public double fleetDPSMulitplier
    {
        get
        {
            // Sums FleetDPSMultiplier for every milestone reached, so it is 0 before the first
            // milestone and FleetDPS adds nothing to damage until then.
            double ret = 0;
            for (int i = 0; i < Config.LevelsForMultiplier.Count; i++)
            {
                if (LevelData.CurrentLevel >= Config.LevelsForMultiplier[i])
                {
                    ret += Config.FleetDPSMultiplier[i];
                }
            }
            return ret;
        }
    }

    public int LevelsUntilNextMilestone
    {
        get
        {
            // Takes the first listed milestone strictly above the current level; e.g. milestones
            // [10, 25] at level 10 give 15. The result is -1 once every milestone is passed.
            int level = -1;
            for (int i = 0; i < Config.LevelsForMultiplier.Count; i++)
            {
                if (Config.LevelsForMultiplier[i] > LevelData.CurrentLevel)
                {
                    level = Config.LevelsForMultiplier[i] - LevelData.CurrentLevel;
                    break;
                }
            }

            return level;
        }
    }

    public int LevelsForNextUpgrade
    {
        get
        {
            for (int i = 0; i < Config.LevelsForMultiplier.Count; i++)
            {
                // Unlike LevelsUntilNextMilestone this uses >=, so at exactly a milestone level it
                // returns 0; at level 10 with milestones [10, 25] it gives 0 where the other gives
                // 15.
                if (Config.LevelsForMultiplier[i] >= LevelData.CurrentLevel)
                {
                    return Config.LevelsForMultiplier[i] - LevelData.CurrentLevel;
                }
            }

            return -1;
        }
    }

    public double ShipDPS
    {
        get
        {
            // Averages the two-second total over two seconds. Values between 0 and 1 are shown as
            // 1, so a small nonzero rate never reads as zero.
            var ret = (double)DamageInLastTwoSeconds / 2.0;
            if (ret > 0 && ret < 1)
                ret = 1;
            return ret;
        }
    }

    /// <summary>
    /// Capped at 1, because Shoot compares it against a random value in [0, 1] and a higher rate
    /// would change nothing.
    /// </summary>
    public float critRate { get { return Mathf.Min(1f, LevelData.BaseCriticalRate + Singleton<GameManager>.Instance.Variables.PlayerShipBonus.CriticalRate.Value + Singleton<GameManager>.Instance.Variables.AllCriticalRate.Value); } }

    private void Recalculate()
    {
        NextUpgradeCost = GetNextUpgradeCost();
    }

    public void Init()
    {
        // Recalculate is subscribed before the calls below, so any LevelChangedEvent they raise
        // already refreshes NextUpgradeCost.
        LevelData.LevelChangedEvent += Recalculate;
        LevelData.Init(Config);
        LevelData.SetLevel(1);


        uiComponent.SetParams(this);
        HealthData = new PlayerHealthInfo();
        HealthData.Init(100);

        _regenRate = defaultRegenRate;
        CentralTurret = new PlayerShipShootingInfo();
        // The central turret fires the double-attack projectile from part 0's shooting positions;
        // Shoot uses it only while IsDoubleAttackActive is set.
        CentralTurret.Init(parts[0].shootingPositions, doubleAtkProjectilePrefab, Config.ProjectileSpeed);

        // DeActivateShip, ReActivateShip, onSpawnComplete, onGetInComplete and Recoil all use
        // floater, so none of them may run before Init.
        floater = GetComponent<SpaceFloat>();

        droneParent.gameObject.SetActive(false);

    }

    public void Save()
    {
        Singleton<SaveManager>.Instance.WorkingGameData.Player.lvl = LevelData.CurrentLevel;
    }

    public void Load()
    {
        // The saved level is applied first so that SetRenderer, called next, shows the parts and
        // builds the turret queue for that level.
        LevelData.SetLevel(Singleton<SaveManager>.Instance.WorkingGameData.Player.lvl);
        LevelData.ProcessLevels();
        SetRenderer();
        uiComponent.Init();
    }

    public void DeActivateShip()
    {
        floater.StopFloat();
        // Killing the tweens without completing them also keeps any pending OnComplete from spawn,
        // get-in or recoil from firing after deactivation.
        transform.DOKill();
        partsParent.transform.DOKill();
        shield.Deactivate();
        droneParent.gameObject.SetActive(false);
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
    }

    public void ReActivateShip()
    {
        floater.ResumeFloat();
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Deactivating stops every pending CalculateDPS coroutine, so its damage is cleared here.
        DamageInLastTwoSeconds = 0f;
        shield.gameObject.SetActive(false);
        droneParent.gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        shield.gameObject.SetActive(true);
        droneParent.gameObject.SetActive(true);
    }

    public void GetIn()
    {
        //also spawn the enemy since the ship is back in starting position when getting in
        if(Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel < Singleton<EnemyShipManager>.Instance.HighestDistanceReached)
        {
            // The enemy is behind the highest distance reached, so the ship is moved on the star
            // map and the next enemy is spawned at once.
            Singleton<UIManager>.Instance.starMapHandler.ForceMoveShip();
            Singleton<EnemyShipManager>.Instance.SpawnNextShip();
        }
        else
        {
            Singleton<UIManager>.Instance.starMapHandler.Show(true);
        }

        // Moves to a fixed y of -2.5, while Spawn uses shipYPos.
        transform.DOMoveY(-2.5f, 1f, false).OnComplete(onGetInComplete);
    }

    public void onGetInComplete()
    {
        // Removing the handler before adding it keeps it registered once, even if it was already
        // subscribed; removing a handler that is not there does nothing.
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;

        floater.ResumeFloat();
        Singleton<UIManager>.Instance.ShowInGameUI();
        shield.Activate();
        droneParent.gameObject.SetActive(true);
    }

    private void ScreenTapped(Vector3 tapPos)
    {



        // The tap position is not used; any tap while spawned and unpaused fires one shot.
        if (!HasSpawned)
            return;

        if (Singleton<GameManager>.Instance.IsPaused)
            return;

        Shoot();
    }

    public override void Spawn()
    {
        transform.DOMoveY(shipYPos, 1f, false).OnComplete(onSpawnComplete);
    }

    public void onSpawnComplete()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
        // A kill, a failed boss fight and the fight button all set the fast regen rate, and a new
        // enemy spawn restores the default.
        Singleton<EnemyShipManager>.Instance.EnemySpawnEvent += OnEnemySpawned;
        Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += OnEnemyKilled;
        Singleton<EnemyShipManager>.Instance.FailedToKillBossEvent += OnEnemyKilled;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent += OnEnemyKilled;

        HasSpawned = true;
        Singleton<UIManager>.Instance.ShowInGameUI();
        floater.StartFloat();
        shield.Activate();
        droneParent.gameObject.SetActive(true);

        if (OnPlayerShipSpawnedEvent != null)
            OnPlayerShipSpawnedEvent();
    }

    public override void Despawn(bool destroy = true)
    {
        // Only clears HasSpawned and refreshes part visuals; the turret queue built by SetRenderer
        // is kept.
        HasSpawned = false;
        SetShipParts();

    }

    public void Perform_PreResearch()
    {
        // Resets the ship to level 1 before research; Perform_PostResearch then calls SetRenderer
        // so the parts and turrets match that level.
        LevelData.SetLevel(1);
        uiComponent.RequestUpdate();

        Singleton<UIManager>.Instance.feedbackHandler.upgradePanel.RollbackAnims();

        uiComponent.Reset();
    }

    public void Perform_PostResearch()
    {
        SetRenderer();

        ShowExhausts();
    }

    public void ShowResearchEffect()
    {
        ResearchEffect.gameObject.SetActive(true);
        ResearchEffect.Play(true);
    }

    #region ShipParts
    public void HideExhausts()
    {
        for (int i = 0; i < exhausts.Length; i++)
        {
            exhausts[i].SetActive(false);
        }
    }

    public void ShowExhausts()
    {
        for (int i = 0; i < exhausts.Length; i++)
        {
            exhausts[i].SetActive(true);
        }
    }
    #endregion ShipParts

    private void Update()
    {
        if (!HasSpawned)
            return;

        // Health regenerates during normal enemies or while no enemy has spawned. This runs before
        // the pause check, so only the drone rotation below stops during a pause.
        if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal || !Singleton<EnemyShipManager>.Instance.EnemyShipObject.HasSpawned)
        {
            HealthData.Regenerate(_regenRate);
        }

        if (Singleton<GameManager>.Instance.IsPaused)
            return;

        droneParent.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);

    }

    public void Shoot()
    {
        if (!HasSpawned)
            return;

        if (ActiveTurrets.Count > 0)
        {
            // The damage is built in order: base, then the double-attack percent bonus, then the
            // critical multiplier, then auto-tapper scaling. E.g. 100 base with a 50 stat gives
            // 150, and a ×2 critical hit makes it 300.
            double damage = GetCurrentLevelDamage();

            if (IsDoubleAttackActive)
            {
                damage = damage + (damage * ((float)Singleton<AbilityManager>.Instance.DoubleAttackAbility.CurrentStatValue / 100f));
            }

            bool critical = false;

            if (critRate >= Random.Range(0f, 1f))
            {
                damage *= GetShipCriticalDamageMultiplier();
                critical = true;

            }

            if (Singleton<AbilityManager>.Instance.AutoTapperAbility.CurrentAbilityState == AbilityState.Effect)
            {
                // Scales each shot by 30 / targetFrameRate; with a target of 60 frames per second,
                // each auto-tapped shot deals half damage.
                damage = (float)(30 * damage) / Application.targetFrameRate;
            }

            if (!IsDoubleAttackActive)
            {
                var tempInfo = ActiveTurrets.Dequeue();

                tempInfo.Shoot(1f, damage, critical);

                ActiveTurrets.Enqueue(tempInfo);
            }
            else
            {
                CentralTurret.Shoot(1f, damage, critical);
            }
            // Each shot starts its own coroutine, so the running total holds every shot fired in
            // the past two seconds.
            StartCoroutine(CalculateDPS(damage));
        }

        if (IsDoubleAttackActive)
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_ANTIMATTER);
        else
        {
            // After the rotation above, the queue head is the next turret to fire, not the one
            // that just fired, so the sound depends on that turret's number of shooting positions.
            if (ActiveTurrets.Peek().ShootingPositions.Length == 1)
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_PLAYER);
            else
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_PLAYER_DUAL);
        }
    }

    IEnumerator CalculateDPS(double number)
    {
        WaitForSeconds wait = new WaitForSeconds(2f);
        DamageInLastTwoSeconds += number;
        yield return (wait);

        // A remainder below one-thousandth of the current shot damage is treated as leftover
        // rounding and zeroed; at 1e6 damage the threshold is 1000. NaN compares false with the
        // threshold, so it falls through to the second branch.
        DamageInLastTwoSeconds -= number;


        if(DamageInLastTwoSeconds < GetCurrentLevelDamage() * System.Math.Pow(10f,-3f))
        {
            DamageInLastTwoSeconds = 0f;
        }

        else if (double.IsNaN(DamageInLastTwoSeconds))
        {
            DamageInLastTwoSeconds = 0f;
        }

    }

    public void Upgrade(int levels = 1)
    {
        LevelData.IncrementLevel(levels);
    }

    public void ShowUpgradeAnimation()
    {
        SetRenderer();
        // UpgradesUnlocked - 1 gives a zero-based index for the animation, and the label shows the
        // one-based phase number.
        Singleton<UIManager>.Instance.feedbackHandler.ShowUpgradeAnim(UpgradesUnlocked - 1,"PHASE " + UpgradesUnlocked);

    }

    /// <summary>
    /// Shows parts 0 through UpgradesUnlocked, so with two milestones reached parts 0, 1 and 2 are
    /// visible. Each visible part with turrets gets a shooting entry with the next prefab in
    /// turretProjectilePrefabs, and all of them use part 0's shooting positions. Only turrets after
    /// the first get their part's transform.
    /// </summary>
    public void SetRenderer()
    {
        ActiveTurrets.Clear();
        _activeParts = 0;
        int turretCounter = 0;
        int toShow = UpgradesUnlocked;
        bool show = false;

        for (int i = 0; i < parts.Length; i++)
        {
            // Because the test is <=, part 0 is visible even before any milestone.
            show = i <= toShow;

            parts[i].sprRenderer.enabled = show;

            if (parts[i].hasExhausts)
            {
                for (int j = 0; j < parts[i].exhausts.Length; j++)
                {
                    parts[i].exhausts[j].gameObject.SetActive(show);
                    if (show)
                    {
                        parts[i].exhausts[j].Play(true);
                    }
                    else
                    {
                        parts[i].exhausts[j].Stop(true);
                    }
                }
            }

            if (parts[i].hasTurrets && show)
            {
                var tempInfo = new PlayerShipShootingInfo();
                tempInfo.Init(parts[0].shootingPositions, turretProjectilePrefabs[turretCounter], Config.ProjectileSpeed);
                if (turretCounter > 0)
                {
                    tempInfo.turretTransform = parts[i].transform;
                }
                ActiveTurrets.Enqueue(tempInfo);
                turretCounter++;
            }

            if (show)
                _activeParts++;
        }



    }

    /// <summary>
    /// Applies the same part visibility as SetRenderer but leaves the turret queue and the
    /// active-part count unchanged.
    /// </summary>
    private void SetShipParts()
    {
        int toShow = UpgradesUnlocked;
        bool show = false;
        for (int i = 0; i < parts.Length; i++)
        {
            show = i <= toShow;

            parts[i].sprRenderer.enabled = show;

            if (parts[i].hasExhausts)
            {
                for (int j = 0; j < parts[i].exhausts.Length; j++)
                {
                    parts[i].exhausts[j].gameObject.SetActive(show);
                    if (show)
                    {
                        parts[i].exhausts[j].Play(true);
                    }
                    else
                    {
                        parts[i].exhausts[j].Stop(true);
                    }
                }

            }
        }

    }

    public double GetCurrentLevelDamage()
    {
        // Fleet DPS is added to the level's base damage before both multipliers. The next-level
        // and after-levels variants swap only the base damage and keep the multipliers of the
        // current level.
        return ((( LevelData.CurrentLevelDamage + FleetDPS) * Multipliers) * OtherMultiplier);
    }

    public double GetNextLevelDamage()
    {
        return ((( LevelData.NextLevelDamage + FleetDPS) * Multipliers) * OtherMultiplier);
    }

    public double GetDamageChange()
    {
        return GetNextLevelDamage() - GetCurrentLevelDamage();
    }

    public double GetDamageAfterSpecificLevels(int specificLevel)
    {
        return (( LevelData.GetDamageAfterLevels(specificLevel) + FleetDPS) * Multipliers) * OtherMultiplier;
    }

    public float GetShipCriticalDamageMultiplier()
    {
        return LevelData.BaseCriticalDamageMultiplier + Singleton<GameManager>.Instance.Variables.PlayerShipBonus.CriticalDamageMultiplier.Value + Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.Value;
    }

    public double GetNextUpgradeCost()
    {
        // Uses the compounded cost at the current level, scales it by 1 - discount with a floor of
        // 0.02 (so at most 98% off), then rounds up. E.g. 1000 at a 0.3 discount gives 700.
        return System.Math.Ceiling( HNExtensions.GetCompoundedValue( LevelData.BaseCost, LevelData.CostCoefficient,  LevelData.CurrentLevel) * Mathf.Max( 0.02f, 1-Singleton<GameManager>.Instance.Variables.UpgradeDiscount.Value));
    }

    public double GetUpgradeCostsForMaxLevels()
    {
        // Sums a geometric series that starts at the next cost with ratio CostCoefficient; for c =
        // 1.1 and 2 levels this gives cost × 2.1, i.e. cost + 1.1 × cost.
        return GetNextUpgradeCost() * ((System.Math.Pow(LevelData.CostCoefficient, MaxUpgradeLevelsPossible()) - 1) / (LevelData.CostCoefficient - 1));
    }

    public double GetUpgradeCostsForSpecificLevels(int numberOfLevels)
    {
        return GetNextUpgradeCost() * ((System.Math.Pow(LevelData.CostCoefficient, numberOfLevels) - 1) / (LevelData.CostCoefficient - 1));
    }

    public int MaxUpgradeLevelsPossible()
    {
        // Inverts that geometric sum to find the largest n whose total cost fits in the shown
        // gold. E.g. with c = 2, a cost of 100 and 700 gold, log(1 + 7) / log 2 = 3, buying 100 +
        // 200 + 400.
        double argumentOfLogarithm = ((LevelData.CostCoefficient - 1) * Singleton<CurrencyManager>.Instance.Gold.Visual) / GetNextUpgradeCost();
        double numerator = System.Math.Log(1 + argumentOfLogarithm);
        double denominator = System.Math.Log(LevelData.CostCoefficient);
        return (int)System.Math.Floor(numerator / denominator);
    }

    public void Recoil(float shakeDuration = 0f)
    {
        if (!HasSpawned)
            return;

        floater.StopFloat();

        Vector3 pos = transform.position;
        // Dips 0.25 units quickly, returns over 0.5 s after a 0.15 s delay, and resumes floating
        // only when the parts shake ends.
        transform.DOMoveY(pos.y - 0.25f, 0.1f).SetEase(Ease.InExpo);
        transform.DOMoveY(pos.y, 0.5f).SetDelay(0.15f);
        partsParent.transform.DOShakePosition(shakeDuration, 0.1f, 70, 90, false, false).OnComplete(floater.ResumeFloat);
    }

    public Transform GetTarget(Vector3 relativePostion)
    {
        // A point with negative relative y is aimed at topTarget; any other point is aimed at
        // bottomTarget.
        return relativePostion.y < 0 ? topTarget : bottomTarget;
    }

    #region Events
    private void OnEnemyKilled()
    {
        _regenRate = fastRegenRate;
    }

    private void OnEnemySpawned()
    {
        _regenRate = defaultRegenRate;
    }
    #endregion
}
