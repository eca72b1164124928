/*
 * Ability that, while in its Effect state, makes the player ship shoot once per frame, runs game
 * time at 1.5× and halves the enemy ship's spawn tween time. Entering cooldown restores normal
 * time and the base tween time. Init has to run first, because it copies timings, costs and the
 * icon from AbilityData and initialises the button panel.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AutoTapper : AbilityBase
{
    [SerializeField]
    ParticleSystem autoTapEffect;
    Camera cam;


    /// <summary>
    /// Static, so the flag is shared by every AutoTapper instance and readable without a reference.
    /// </summary>
    static bool _isActive = false;
    public static bool isActive
    {
        get
        {
            return _isActive;
        }
    }

    public AutoTapper()
    {

    }

    public void Init(AbilityData data)
    {
        cam = Camera.main;

        AbilityIndex = data.index;
        AbilityName = data.Name;
        AbilityDescription = data.Description;
        UnlockLevel = data.unlockLevel;
      
        _maximumCooldownTime = data.CooldownTime;
        _maximumEffectTime = data.EffectTime;

        BaseUnlockCost = data.BaseCost;
        UnlockCostMultiplier = data.UpgradeCostCoefficient;

        AbilityIconSprite = data.AbilityIcon;

        this.ButtonPanel.Icon.sprite = data.AbilityIcon;
        // With no per-level increase, CurrentStatValue stays at BaseStat at every level.
        this.StatIncreasePerLevel = 0f;

        _isActive = false;

        this.ButtonPanel.Init(this);

        ProcessLevels();
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        _isActive = true;

        // Always passes true, so the buff strip appears whichever Use method triggered the effect.
        base.TriggerEffect(true);

        // Time.timeScale is global, so this speeds up everything driven by scaled time, including
        // the Time.deltaTime used for pause accounting.
        Time.timeScale = 1.5f;

        Singleton<EnemyShipManager>.Instance.EnemyShipObject.CurrentSpawnTweenTime = Singleton<EnemyShipManager>.Instance.EnemyShipObject.BaseSpawnTweenTime / 2f;
    }

    protected override void TriggerCooldown()
    {
        _isActive = false;

        base.TriggerCooldown();

        Time.timeScale = 1f;

        Singleton<EnemyShipManager>.Instance.EnemyShipObject.CurrentSpawnTweenTime = Singleton<EnemyShipManager>.Instance.EnemyShipObject.BaseSpawnTweenTime;
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        if (this.CurrentAbilityState != AbilityState.Effect)
            return;
    }

    public override void Update()
    {
        base.Update();

        if (IsAbilityPaused)
        {
             return;
        }

        if (CurrentAbilityState != AbilityState.Effect)
            return;

        if (Singleton<GameManager>.Instance.IsPaused)
            return;

        // One shot per rendered frame, so the fire rate follows the frame rate.
        Singleton<GameManager>.Instance.PlayerShipObject.Shoot();
    }

    public override double GetPotentialDPSIncrease()
    {
        // This ability reports no DPS or health estimate.
        return 0f;
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        return 0f;
    }
}
