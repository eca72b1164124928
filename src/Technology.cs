/*
 * Models one upgradeable technology: its level, the stat bonus that level grants, and the costs of
 * raising it or resetting it. A technology is set up with Init and restored with Load. It then
 * moves from locked to unlocked (CheckGalaxyLevel), to level 1 (Research), up through further
 * levels (LevelUp), and back to level 0 (Revoke). Every level change goes through SetLevel, which
 * removes the old bonus from the shared GameManager variables and then adds the new one. Each
 * transition also moves the UI element between the tech window's locked, unlocked and researched
 * sets and fires a static event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Technology
{
    /// <summary>
    /// The events are static and shared by every technology, and the callbacks take no arguments,
    /// so listeners learn that some technology changed but not which one.
    /// </summary>
    public delegate void TechnologyUpdated();
    public static TechnologyUpdated TechResearchedEvent;
    public static TechnologyUpdated TechLeveledEvent;
    public static TechnologyUpdated TechUnlockedEvent;
    public static TechnologyUpdated TechRevokeEvent;
    public static TechnologyUpdated TapDmgChanged;
    public static TechnologyUpdated FleetDmgChanged;

    public TechnologyData Data;
    public Sprite Icon;

    public bool IsUnlocked = false;
    /// <summary>
    /// The bonus this technology has currently added to a GameManager variable. It is only
    /// rewritten inside SetLevel, between RemoveBenefits and ApplyBenefits, so that the amount
    /// subtracted is exactly the amount that was added.
    /// </summary>
    public ObscuredFloat Amount { get; private set; }
    public ObscuredFloat NextAmount => GetTechnologyAmount(CurrentTechnologyLevel + 1);
    /// <summary>
    /// Evaluated at the current level, not the next one, so LevelUp reads it before raising the
    /// level.
    /// </summary>
    public ObscuredDouble NextUpgradeCost => GetTechnologyUpgradeCost(CurrentTechnologyLevel);
    public ObscuredInt RevokeCost
    {
        get
        {
            // Base extraction cost plus a per-level increment, rounded and capped at 300. For
            // example, a base of 20, a multiplier of 5 and level 10 give 70.
            var value = Mathf.RoundToInt(Singleton<TechnologyHandler>.Instance.Config.CreditsExtractionCost + (CurrentTechnologyLevel * Singleton<TechnologyHandler>.Instance.Config.CreditsExtractionCostMultiplier));
            return Mathf.Min(value, 300);
        }
    }
    public ObscuredDouble RevokeGain
    {
        get
        {
            // Sums the upgrade cost evaluated at 1 up to level minus one. At level 4 that is
            // cost(1)+cost(2)+cost(3), and at level 0 or 1 the loop does not run and the result is
            // 0.
            var value = 0.0;
            for (int i = 1; i < CurrentTechnologyLevel; i++)
            {
                value += GetTechnologyUpgradeCost(i);
            }
            return value;
        }
    }


    public TechnologyElement UIComponent;

    /// <summary>
    /// A public field, but setting it directly skips RemoveBenefits/ApplyBenefits and leaves the
    /// game bonus out of step with Amount, so changes should go through SetLevel.
    /// </summary>
    public ObscuredInt CurrentTechnologyLevel;
    public TechnologyState CurrentTechState
    {
        get
        {
            // Locked wins over any level. An unlocked technology at level 0 is Unlocked, one
            // between 1 and max-1 is Researched, and one at or above max is Max. Only a negative
            // level reaches None.
            if (!IsUnlocked)
                return TechnologyState.Locked;
            else if (CurrentTechnologyLevel == 0)
                return TechnologyState.Unlocked;
            else if (CurrentTechnologyLevel > 0)
            {
                if (CurrentTechnologyLevel < Data.MaxTechnologyLevel)
                    return TechnologyState.Researched;
                else
                    return TechnologyState.Max;
            }

            return TechnologyState.None;
        }
    }

    public string GetStatAmountText(int level)
    {
        var modifier = string.Empty;

        // Stats not listed here, such as None, keep an empty sign.
        switch (Data.Stat)
        {
            case TechnologyType.PlayerShipDamageMultiplier:
            case TechnologyType.FleetShipDamageMultiplier:
            case TechnologyType.ASMultiplier:
            case TechnologyType.CriticalRate:
            case TechnologyType.CriticalDamageMultiplier:
            case TechnologyType.PlayerHPIncrement:

            case TechnologyType.GoldDropMultiplier:
            case TechnologyType.IdleGoldMultiplier:
            case TechnologyType.IdleGoldDurationMultiplier:

            case TechnologyType.AbilityEffectivenessMultiplier:

            case TechnologyType.CreditPayoutMultiplier:
            case TechnologyType.DamageToBossMultiplier:

            case TechnologyType.GoldenEnemySpawnRate:

                modifier = "+";
                break;

            case TechnologyType.BossHPReduction:
            case TechnologyType.UpgradeDiscount:
               
            case TechnologyType.AbilityCooldownReductionMultiplier:

            case TechnologyType.AreaSizeReduction:
            case TechnologyType.StartDistanceReduction:
                modifier = "-";
                break;
        }

        // For example, an amount of 0.25 on a "+" stat gives "+25%", and an amount of 2 on
        // AreaSizeReduction gives "-2".
        var techAmount = GetTechnologyAmount(level);

        // These stats, whole numbers of enemies and levels, are shown as raw numbers. All others are
        // shown as a percentage, where 0.25 becomes "25%".
        if (Data.Stat == TechnologyType.AreaSizeReduction || Data.Stat == TechnologyType.StartDistanceReduction)
            return modifier + techAmount;
        else
            return modifier + techAmount * 100f + "%";
    }

    /// <summary>
    /// Resets level, bonus and unlock flag and binds the UI element. Load, Research, LevelUp and
    /// Revoke all use Data and UIComponent, so this must run first.
    /// </summary>
    public void Init(TechnologyData tData, TechnologyElement uiComp)
    {
        Data = tData;
        Icon = tData.icon;
        IsUnlocked = false;

        Amount = 0;
        CurrentTechnologyLevel = 0;

        UIComponent = uiComp;
        UIComponent.SetParams(this);
    }

    //Return as save Data
    public TechnologySaveData Save()
    {
        var data = new TechnologySaveData()
        {
            Stat = Data.Stat,
            Unlocked = IsUnlocked,
            curLvl = CurrentTechnologyLevel
        };
        return data;
    }

    //Load Technology based on Save
    public void Load(TechnologySaveData techSave)
    {
        // Amount is not saved. It is rebuilt from the saved level through SetLevel, and because
        // Init left Amount at 0 the first RemoveBenefits subtracts nothing.
        IsUnlocked = techSave.Unlocked;


        if (!IsUnlocked)
        {
            Singleton<TechnologyHandler>.Instance.techWindow.LockedTechSet.AddToList(UIComponent);

            // A locked technology waits for galaxy unlocks, and the immediate check below handles
            // a save whose galaxy level already meets the requirement.
            Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += CheckGalaxyLevel;

            CheckGalaxyLevel();
        }
        else
        {
            // A level-0 technology skips SetLevel entirely, so its bonus stays at 0.
            if (techSave.curLvl > 0)
            {
                Singleton<TechnologyHandler>.Instance.techWindow.ResearchedTechSet.AddToList(UIComponent);
                Singleton<TechnologyHandler>.Instance.ResearchedTechnologies.Add(this);

                SetLevel(techSave.curLvl);
            }
            else
            {
                Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.AddToList(UIComponent);
                Singleton<TechnologyHandler>.Instance.UnlockedTechnologies.Add(this);
            }
        }

        Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();

        UIComponent.CheckState();
    }

    private void CheckGalaxyLevel()
    {
        // Unsubscribes before doing anything else, so once the galaxy requirement is met this body
        // runs only once for this technology.
        if(Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel >= Data.GalaxyUnlockLevel)
        {
            Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent -= CheckGalaxyLevel;

            Singleton<TechnologyHandler>.Instance.techWindow.LockedTechSet.RemoveFromList(UIComponent);

            Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.AddToList(UIComponent);
            Singleton<TechnologyHandler>.Instance.UnlockedTechnologies.Add(this);

            IsUnlocked = true;

            if (TechUnlockedEvent != null)
                TechUnlockedEvent.Invoke();

            Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();
        }
    }

    //Called when upgraded from Unlocked to Level 1
    public void Research()
    {
        if (!IsUnlocked)
        {
            Debug.LogError("Technology is locked!");
            return;
        }



        // Goes straight to level 1. No currency is deducted inside this method.
        SetLevel(1);

        Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.RemoveFromList(UIComponent);
        Singleton<TechnologyHandler>.Instance.techWindow.ResearchedTechSet.AddToList(UIComponent);
        Singleton<TechnologyHandler>.Instance.ResearchedTechnologies.Add(this);

        if (TechResearchedEvent != null)
            TechResearchedEvent.Invoke();

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TechnologyEvent:Tech_" + Data.Stat.ToString() + ":Unlocked");

        Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();
    }
    //Called when upgraded to the next level
    public void LevelUp()
    {
        if (!IsUnlocked)
        {
            Debug.LogError("Technology is locked!");
            return;
        }

        // Must be read before SetLevel, because NextUpgradeCost depends on CurrentTechnologyLevel
        // and would otherwise price the following level.
        var cost = NextUpgradeCost;

        // The analytics label carries the level before the upgrade.
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TechnologyEvent:Tech_" + Data.Stat.ToString() + ":Level_" + CurrentTechnologyLevel + "_Upgrade");

        SetLevel(CurrentTechnologyLevel + 1);

        Singleton<CurrencyManager>.Instance.Data.Decrement(cost);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_RESEARCH_LVL_UP);

        if (TechLeveledEvent != null)
            TechLeveledEvent.Invoke();

        Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();




    }

    public void Revoke()
    {
        // The refund shown is computed before SetLevel(0). After that point RevokeGain would sum
        // nothing and be 0.
        Singleton<TechnologyHandler>.Instance.techWindow.dataExplosion.StartCoinsParticle(RevokeGain + Singleton<TechnologyHandler>.Instance.LastTechnologyUnlockCost);

        // Captured before the reset for the same reason, since RevokeCost grows with the current
        // level.
        var cost = RevokeCost;
        SetLevel(0);

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("CrystalSpendEvent:Tech_Revoked", (int)cost);

        Singleton<CurrencyManager>.Instance.Crystals.Decrement(cost);

        UIComponent.Revoke();

        Singleton<TechnologyHandler>.Instance.ResearchedTechnologies.Remove(this);

        Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.AddToList(UIComponent);
        Singleton<TechnologyHandler>.Instance.techWindow.ResearchedTechSet.RemoveFromList(UIComponent);

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("TechnologyEvent:Tech_" + Data.Stat.ToString() + ":Revoked");

        if (TechRevokeEvent != null)
            TechRevokeEvent.Invoke();

        Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();

    }


    private void SetLevel(int level)
    {
        // A request above the maximum logs an error and changes nothing: level, Amount and bonuses
        // keep their old values.
        if (level > Data.MaxTechnologyLevel)
        {
            Debug.LogError("Let Technology level go above max allowed level");
            return;
        }

        if (level == Data.MaxTechnologyLevel)
            Debug.Log("Technology Reached Max Level");

        // The order matters. The old Amount must be subtracted before the level and Amount change,
        // or the shared variable would keep the stale bonus and then gain the new one on top.
        RemoveBenefits();
        CurrentTechnologyLevel = level;
        Amount = GetTechnologyAmount(CurrentTechnologyLevel);
        ApplyBenefits();


        UIComponent.RequestUpdate();
    }

    /// <summary>
    /// Each call adds Amount once more, so calls must be paired with RemoveBenefits, as SetLevel
    /// does. Within one SetLevel, the damage events fire twice: once on removal and once here.
    /// </summary>
    public void ApplyBenefits()
    {
        switch (Data.Stat)
        {
            case TechnologyType.None:
                Debug.LogError("No Stat Applied");
                break;
            case TechnologyType.PlayerShipDamageMultiplier:
                Singleton<GameManager>.Instance.Variables.TechPlayerShipDamageMultiplier.bonus += Amount;
                if (TapDmgChanged != null)
                    TapDmgChanged.Invoke();
                break;
            case TechnologyType.FleetShipDamageMultiplier:
                Singleton<GameManager>.Instance.Variables.TechFleetShipDamageMultiplier.bonus += Amount;
                if (FleetDmgChanged != null)
                    FleetDmgChanged.Invoke();
                break;
            case TechnologyType.ASMultiplier:
                Singleton<GameManager>.Instance.Variables.AllASMultiplier.bonus += Amount;
                break;
            case TechnologyType.CriticalRate:
                Singleton<GameManager>.Instance.Variables.AllCriticalRate.bonus += Amount;
                break;
            case TechnologyType.CriticalDamageMultiplier:
                Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.bonus += Amount;
                break;
            case TechnologyType.BossHPReduction:
                Singleton<GameManager>.Instance.Variables.BossHPReduction.bonus += Amount;
                break;
            case TechnologyType.PlayerHPIncrement:
                Singleton<GameManager>.Instance.Variables.PlayerHPMultiplier.bonus += Amount;
                break;
            case TechnologyType.UpgradeDiscount:
                Singleton<GameManager>.Instance.Variables.UpgradeDiscount.bonus += Amount;
                break;
            case TechnologyType.GoldDropMultiplier:
                Singleton<GameManager>.Instance.Variables.GoldDropMultiplier.bonus += Amount;
                break;
            case TechnologyType.IdleGoldMultiplier:
                Singleton<GameManager>.Instance.Variables.IdleGoldMultiplier.bonus += Amount;
                break;
            case TechnologyType.IdleGoldDurationMultiplier:
                Singleton<GameManager>.Instance.Variables.IdleGoldDurationMultiplier.bonus += Amount;
                break;
            case TechnologyType.AbilityCooldownReductionMultiplier:
                Singleton<GameManager>.Instance.Variables.AbilityCooldownReductionMultiplier.bonus += Amount;
                break;
            case TechnologyType.AbilityEffectivenessMultiplier:
                Singleton<GameManager>.Instance.Variables.AbilityEffectivenessMultiplier.bonus += Amount;
                break;
            case TechnologyType.CreditPayoutMultiplier:
                Singleton<GameManager>.Instance.Variables.CreditPayoutMultiplier.bonus += Amount;
                break;
            case TechnologyType.DamageToBossMultiplier:
                Singleton<GameManager>.Instance.Variables.DamageToBossMultiplier.bonus += Amount;
                break;
            case TechnologyType.GoldenEnemySpawnRate:
                Singleton<GameManager>.Instance.Variables.GoldenEnemySpawnRate.bonus += Amount;
                break;
            case TechnologyType.AreaSizeReduction:
                // Both stats are applied as rounded integers, the same way RemoveBenefits
                // subtracts them, so an unchanged Amount cancels exactly.
                Singleton<GameManager>.Instance.Variables.AreaSizeReduction.bonus += Mathf.RoundToInt(Amount);
                break;
            case TechnologyType.StartDistanceReduction:
                Singleton<GameManager>.Instance.Variables.StartingDistanceReduction.bonus += Mathf.RoundToInt(Amount);
                break;
        }
    }

    /// <summary>
    /// The exact mirror of ApplyBenefits, subtracting the current Amount from the same variable
    /// with the same rounding.
    /// </summary>
    public void RemoveBenefits()
    {
        switch (Data.Stat)
        {
            case TechnologyType.None:
                Debug.LogError("No Stat Applied");
                break;
            case TechnologyType.PlayerShipDamageMultiplier:
                Singleton<GameManager>.Instance.Variables.TechPlayerShipDamageMultiplier.bonus -= Amount;
                if (TapDmgChanged != null)
                    TapDmgChanged.Invoke();
                break;
            case TechnologyType.FleetShipDamageMultiplier:
                Singleton<GameManager>.Instance.Variables.TechFleetShipDamageMultiplier.bonus -= Amount;
                if (FleetDmgChanged != null)
                    FleetDmgChanged.Invoke();
                break;
            case TechnologyType.ASMultiplier:
                Singleton<GameManager>.Instance.Variables.AllASMultiplier.bonus -= Amount;
                break;
            case TechnologyType.CriticalRate:
                Singleton<GameManager>.Instance.Variables.AllCriticalRate.bonus -= Amount;
                break;
            case TechnologyType.CriticalDamageMultiplier:
                Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.bonus -= Amount;
                break;
            case TechnologyType.BossHPReduction:
                Singleton<GameManager>.Instance.Variables.BossHPReduction.bonus -= Amount;
                break;
            case TechnologyType.PlayerHPIncrement:
                Singleton<GameManager>.Instance.Variables.PlayerHPMultiplier.bonus -= Amount;
                break;
            case TechnologyType.UpgradeDiscount:
                Singleton<GameManager>.Instance.Variables.UpgradeDiscount.bonus -= Amount;
                break;
            case TechnologyType.GoldDropMultiplier:
                Singleton<GameManager>.Instance.Variables.GoldDropMultiplier.bonus -= Amount;
                break;
            case TechnologyType.IdleGoldMultiplier:
                Singleton<GameManager>.Instance.Variables.IdleGoldMultiplier.bonus -= Amount;
                break;
            case TechnologyType.IdleGoldDurationMultiplier:
                Singleton<GameManager>.Instance.Variables.IdleGoldDurationMultiplier.bonus -= Amount;
                break;
            case TechnologyType.AbilityCooldownReductionMultiplier:
                Singleton<GameManager>.Instance.Variables.AbilityCooldownReductionMultiplier.bonus -= Amount;
                break;
            case TechnologyType.AbilityEffectivenessMultiplier:
                Singleton<GameManager>.Instance.Variables.AbilityEffectivenessMultiplier.bonus -= Amount;
                break;
            case TechnologyType.CreditPayoutMultiplier:
                Singleton<GameManager>.Instance.Variables.CreditPayoutMultiplier.bonus -= Amount;
                break;
            case TechnologyType.DamageToBossMultiplier:
                Singleton<GameManager>.Instance.Variables.DamageToBossMultiplier.bonus -= Amount;
                break;
            case TechnologyType.GoldenEnemySpawnRate:
                Singleton<GameManager>.Instance.Variables.GoldenEnemySpawnRate.bonus -= Amount;
                break;
            case TechnologyType.AreaSizeReduction:
                Singleton<GameManager>.Instance.Variables.AreaSizeReduction.bonus -= Mathf.RoundToInt(Amount);
                break;
            case TechnologyType.StartDistanceReduction:
                Singleton<GameManager>.Instance.Variables.StartingDistanceReduction.bonus -= Mathf.RoundToInt(Amount);
                break;
        }
    }

    #region Algorithm
    private double GetTechnologyUpgradeCost(int newLevel)
    {
        // The cost comes from BaseCost, CostCoefficient and the level, and Ceiling rounds any
        // fraction up, so 12.2 becomes 13.
        var amount = HNExtensions.GetCompoundedValueSummated(Data.BaseCost, Data.CostCoefficient, newLevel);

        return System.Math.Ceiling(amount);
    }

    private float GetTechnologyAmount(int newLevel)
    {
        // Level 0 or below grants nothing, which is the value SetLevel(0) stores during Revoke.
        if (newLevel <= 0) return 0;
        var firstExp = (newLevel - 1) * Data.BaseAmount;
        var secondExp = (newLevel - 2) * (newLevel - 1) * Data.ExponentAmount;
        // This works out to n*BaseAmount + (n-1)(n-2)*ExponentAmount. With a base of 0.05 and an
        // exponent of 0.01, level 1 gives 0.05, level 2 gives 0.10, and level 3 gives
        // 0.05+0.10+0.02=0.17.
        var amount = Data.BaseAmount + firstExp + secondExp;

        return amount;
    }
    #endregion
}
