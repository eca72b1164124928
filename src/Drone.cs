/*
 * A purchasable helper ship that fires automatically once spawned, with damage derived from the
 * player ship's current damage. Init copies a DroneData definition into levelData and ShootingData
 * and then hides the drone. Spawn shows it, starts its spin tweens, sets level 1 and shows its UI
 * strip. While the drone is spawned and the game is not paused, Update adds frame time to
 * CurrentCooldown and calls Shoot when it reaches AttackTime, and Shoot resets the cooldown.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;

public class Drone : BaseShip
{
    #region Properties

    /// <summary>
    /// Name of the drone
    /// </summary>
    [ReadOnly]
    public string Name { get; private set; }

    /// <summary>
    /// describes the abilities of the drone
    /// </summary>
    [ReadOnly]
    public string Description { get; private set; }

    /// <summary>
    /// drone icon
    /// </summary>
    [ReadOnly]
    public Sprite Icon { get; private set; }

    #endregion

    /// <summary>
    /// defines this drone instance's configurations(level, damage, cost)
    /// </summary>
    public DroneLevelInfo levelData;

    /// <summary>
    /// defines this drones active configurations(shooting point, rate of fire, projectile speed)
    /// </summary>
    public FleetShipShootingInfo ShootingData;

    /// <summary>
    /// pickable render components of this drone
    /// </summary>
    public SpriteRenderer[] RenderData;

    /// <summary>
    /// ui component of this drone
    /// </summary>
    public DroneStrip UIComponent;

    /// <summary>
    /// default position of the drone on spawning
    /// </summary>
    private Vector3 defaultPosition;
    private Vector3 defaultScale;
    private Quaternion defaultRotation;

    /// <summary>
    /// base attack time in seconds
    /// </summary>
    [ReadOnly]
    public float BaseAttackTime { get; private set; }

    /// <summary>
    /// cached attack time (time between two shots)
    /// </summary>
    private float AttackTime;

    #region Methods

    public void Init(DroneData droneData)
    {
        Name = droneData.Name;
        Description = droneData.Description;
        Icon = droneData.UIIcon;

        // levelData receives the base multipliers and cost coefficients; later level changes
        // through SetLevel and IncrementLevel go through this same object.
        levelData.Init(droneData.BaseDamageMultiplier, droneData.DamageIncrementCoefficient, droneData.BaseCost,
            droneData.UpgradeCostCoefficient, droneData.BaseCriticalRate, droneData.BaseCriticalDamageMultiplier);
        // The drone's own GameObject is the only shooting point handed to ShootingData.
        ShootingData.Init(new GameObject[] { this.gameObject }, projectilePrefab, droneData.ProjectileSpeed);

        BaseAttackTime = droneData.BaseAttackTime;

        defaultPosition = transform.position;
        defaultScale = transform.localScale;

        // Init ends hidden, with HasSpawned false, renderers off and the UI strip inactive, until
        // Spawn is called.
        Despawn();
    }

    /// <summary>
    /// called upon initial purchase of this ship to enable and initialize
    /// </summary>
    [Button]
    public override void Spawn()
    {
        HasSpawned = true;

        for (int i = 0; i < RenderData.Length; i++)
        {
            RenderData[i].enabled = true;
        }

        // The spin tweens address RenderData[0] and [1] by index, so the array needs at least two
        // entries; they loop forever until Despawn kills them.
        RenderData[0].transform.DORotate(new Vector3(0, 0, 360), 4, RotateMode.Fast).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetRelative();
        RenderData[1].transform.DORotate(new Vector3(0, 0, -180), 3, RotateMode.Fast).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetRelative();

        // A purchase starts the drone at level 1, and the strip is refreshed before it is shown.
        levelData.SetLevel(1);
        UIComponent.RequestUpdate();
        UIComponent.gameObject.SetActive(true);
        if (FleetManager.Instance.OnUnlockDroneEvent != null)
            FleetManager.Instance.OnUnlockDroneEvent();
    }

    /// <summary>
    /// called to despawn and remove the ship
    /// </summary>
    public override void Despawn(bool destroy = true)
    {
        HasSpawned = false;

        for (int i = 0; i < RenderData.Length; i++)
        {
            RenderData[i].enabled = false;
            // DOKill stops the infinite rotation tweens that Spawn started on the same transforms.
            RenderData[i].transform.DOKill();
        }

        UIComponent.gameObject.SetActive(false);
    }

    public void UpgradeShip(int levels = 1)
    {
        levelData.IncrementLevel(levels);
    }
    #endregion

    #region Shooting

    [ReadOnly]
    public float CurrentCooldown { get; private set; }
    [ReadOnly]
    public bool ShootTrigger { get; private set; }

    [SerializeField]
    private GameObject projectilePrefab;

    private void Update()
    {
        // Both guards keep the cooldown from advancing, so time spent paused or unspawned does not
        // count toward the next shot.
        if (!HasSpawned)
            return;

        if (GameManager.Instance.IsPaused)
        {
            return;
        }

        if (!ShootTrigger)
        {
            CurrentCooldown += Time.deltaTime;
            // AttackTime starts at 0, so the first active frame fires at once; after that it is
            // recomputed only when a shot triggers, so UpgradesUnlocked changes apply from the
            // next cooldown.
            if (CurrentCooldown >= AttackTime)
            {
                ShootTrigger = true;
                SetAtackTime();
            }
        }

        if (ShootTrigger)
            Shoot();
    }

    [SerializeField]
    private float bonus_AS_per_Phase = 0.10f;

    public void Shoot()
    {
        if (!HasSpawned)
            return;

        // Crit roll: with a total rate of 0.15, about 15% of draws from Random.Range(0, 1) fall at
        // or below it and deal damage times the crit multiplier.
        if (GetTotalCriticalRate() >= UnityEngine.Random.Range(0f, 1f))
        {
            ShootingData.Shoot(transform.localScale.x, GetCurrentLevelDamage() * GetShipCriticalDamageMultiplier(), true);
        }
        else
        {
            ShootingData.Shoot(transform.localScale.x, GetCurrentLevelDamage(), false);
        }

        TriggerCooldown();
    }

    public void TriggerCooldown()
    {
        ShootTrigger = false;
        CurrentCooldown = 0;
    }

    public double GetCurrentLevelDamage()
    {
        // Drone damage scales the player ship's current damage, so player upgrades raise drone
        // damage too; a multiplier of 0.5 with ship damage 200 gives 100.
        return levelData.CurrenDamageMulitplier * GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage();
    }
    public double GetNextLevelDamage()
    {
        return levelData.NextLevelDamageMultiplier * GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage();
    }

    public float GetTotalCriticalRate()
    {
        // Capped at 1: a base of 0.8 plus a bonus of 0.3 gives 1, which makes every shot a crit.
        return Mathf.Min(1, levelData.BaseCriticalRate + GameManager.Instance.Variables.AllCriticalRate.Value);
    }
    public float GetShipCriticalDamageMultiplier()
    {
        return levelData.BaseCriticalDamageMultiplier + GameManager.Instance.Variables.AllCriticalDamageMultiplier.Value;
    }
    public double GetCurrentShipDPS()
    {
        return GetCurrentLevelDamage() / AttackTime;
    }
    public double GetNextLevelShipDPS()
    {
        return GetNextLevelDamage() / AttackTime;
    }
    public double GetNextUpgradeCost()
    {
        return GetUpgradeCost((int)levelData.CurrentLevel);
    }

    public double GetUpgradeCostsForSpecificLevels(int numberOfLevels)
    {
        // Based on the formula for  (r^0 + r^1 + r^2 + ... + r^n-1) 
        //which can be simplified to (r^n - 1)/(r - 1)
        return GetNextUpgradeCost() * ((System.Math.Pow(levelData.CostCoefficient, numberOfLevels) - 1) / (levelData.CostCoefficient - 1f));
    }

    private double GetUpgradeCost(int specificLevel)
    {
        // The discount is clamped so the price keeps at least 2% of the base: a discount of 0.3
        // gives ×0.7, and a discount of 0.99 gives ×0.02.
        return levelData.GetUpgradeCostAtLevel(specificLevel) * Mathf.Max(0.02f, (1 - GameManager.Instance.Variables.UpgradeDiscount.Value));
    }

    private void SetAtackTime()
    {
        // Each unlocked upgrade on the player ship removes 0.1 s, so a base of 2 s with 5 upgrades
        // gives 1.5 s.
        AttackTime = BaseAttackTime - (GameManager.Instance.PlayerShipObject.UpgradesUnlocked * 0.1f);
    }
    #endregion
}
