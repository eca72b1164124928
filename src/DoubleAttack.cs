/*
 * Implements a timed double-attack ability whose effect is a flag on the player ship, set when the
 * effect starts and cleared when cooldown begins. The level-scaled stat is a percentage of ship
 * damage. DoubleAttackBonusDamage turns that stat into a fraction. GetPotentialDPSIncrease
 * estimates the gain from ship damage and the simulated tap rate.
 */
using UnityEngine;

public class DoubleAttack : AbilityBase
{
    DoubleAtkData data;

    public void Init(DoubleAtkData data)
    {
        this.data = data;

        AbilityIndex = data.index;
        AbilityName = data.Name;
        AbilityDescription = data.Description;
        UnlockLevel = data.unlockLevel;
        _maximumCooldownTime = data.CooldownTime;
        _maximumEffectTime = data.EffectTime;
        BaseUnlockCost = data.BaseCost;
        UnlockCostMultiplier = data.UpgradeCostCoefficient;
        AbilityIconSprite = data.AbilityIcon;
        ButtonPanel.Icon.sprite = data.AbilityIcon;

        BaseStat = data.BasePlayerShipDamagePercentage;
        StatIncreasePerLevel = data.PlayerShipDamagePercentagePerLevel;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels; //adding EL
        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        // A level-0 ability previews the stat one increment higher. In the localized text, X is
        // that value and Y is the effect time.
        float temp = CurrentStatValue;

        if (CurrentLevel < 1)
            temp += StatIncreasePerLevel;

        string desc = Language.Get(data.Description);

        desc = desc.Replace("X", temp.ToString());
        desc = desc.Replace("Y", MaximumEffectTime.ToString());

        UpgradeStrip.UpdatePanelText(AbilityName, desc, CurrentLevel, (double)UpgradeCost, UnlockLevel, "+" + ((float)NextStatValue - CurrentStatValue) + "% DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        AffectedValue = CurrentStatValue / 100;
        // No stat is pushed into shared variables here; the bonus amount is read through
        // DoubleAttackBonusDamage.
        Singleton<GameManager>.Instance.PlayerShipObject.IsDoubleAttackActive = true;

        Singleton<UIManager>.Instance.feedbackHandler.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        Singleton<GameManager>.Instance.PlayerShipObject.IsDoubleAttackActive = false;
    }

    public float DoubleAttackBonusDamage()
    {
        // Converts a percent to a fraction: a stat of 50 returns 0.5.
        return CurrentStatValue / 100;
    }

    public override double GetPotentialDPSIncrease()
    {
        // Reads the instance registered in AbilityManager. For example, damage 200, bonus 0.5 and
        // 5 taps per second give 500.
        return Singleton<GameManager>.Instance.PlayerShipObject.GetCurrentLevelDamage() *
               Singleton<AbilityManager>.Instance.DoubleAttackAbility.DoubleAttackBonusDamage() *
               Singleton<SimulationManager>.Instance.NumberOfTapsPerSecond;
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        return 0;
    }
}
