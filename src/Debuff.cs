/*
 * Implements a timed debuff ability that raises the global critical rate and the damage-to-boss
 * multiplier while active, shown by a sprite that scales and fades in. Init fills the base ability
 * fields from DebuffData, sets the button icon and hooks ProcessLevels to language changes.
 * TriggerEffect converts both percentages to fractions, adds them to the shared game variables and
 * stores them. TriggerCooldown subtracts the stored amounts, so a level change during the effect
 * cannot unbalance the totals. Pause changes only toggle the sprite and its tweens.
 */
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class Debuff : AbilityBase
{
    /// <summary>
    /// Whole percent taken from data, for example 15 for 15%; it is divided by 100 before being
    /// used as a bonus.
    /// </summary>
    ObscuredTypes.ObscuredFloat DamageAmplificationPercentage;

    [SerializeField]
    SpriteRenderer debuffSpriteRenderer;

    DebuffData data;
    /// <summary>
    /// Boss-damage bonus added at trigger time, kept so cooldown removes the same amount.
    /// </summary>
    ObscuredTypes.ObscuredFloat SecondaryAffectedValue;

    public void Init(DebuffData data)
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

        BaseStat = data.BaseCritRatePercentage;
        StatIncreasePerLevel = data.CritRatePercentageIncreasePerLevel;

        DamageAmplificationPercentage = data.DamageAmplificationPercentage;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels; //adding EL
        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        string desc = Language.Get(data.Description);

        float temp = CurrentStatValue;

        // Before the first level, the text shows the value one increment above the current stat.
        if (CurrentLevel < 1)
            temp += StatIncreasePerLevel;

        // Each capital X, Y and Z in the localized description is a placeholder and gets replaced.
        desc = desc.Replace("X", DamageAmplificationPercentage.ToString());
        desc = desc.Replace("Y", temp.ToString());
        desc = desc.Replace("Z", MaximumEffectTime.ToString());

        UpgradeStrip.UpdatePanelText(AbilityName, desc, CurrentLevel, (double)UpgradeCost, UnlockLevel, "+" + ((float)NextStatValue - CurrentStatValue) + "% DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        debuffSpriteRenderer.gameObject.SetActive(true);
        // Both tweens last 5% of the effect time, for example 1 second for a 20-second effect. The
        // sprite grows to 1.2 times unit scale while fading to fully opaque.
        debuffSpriteRenderer.transform.DOScale(Vector3.one * 1.2f, MaximumEffectTime * 0.05f).SetEase(Ease.OutQuad);
        debuffSpriteRenderer.DOFade(1, MaximumEffectTime * 0.05f);

        // The crit-rate stat is a percent, so 5 becomes 0.05 on the crit-rate bonus.
        AffectedValue = CurrentStatValue / 100;
        SecondaryAffectedValue = DamageAmplificationPercentage / 100;

        Singleton<GameManager>.Instance.Variables.AllCriticalRate.bonus += AffectedValue;
        Singleton<GameManager>.Instance.Variables.DamageToBossMultiplier.bonus += SecondaryAffectedValue;

        Singleton<UIManager>.Instance.feedbackHandler.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_DISRUPTOR);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        debuffSpriteRenderer.gameObject.SetActive(false);
        debuffSpriteRenderer.transform.DOScale(Vector3.zero, MaximumEffectTime * 0.05f).SetEase(Ease.OutExpo);
        debuffSpriteRenderer.DOFade(0, MaximumEffectTime * 0.05f);

        Singleton<GameManager>.Instance.Variables.AllCriticalRate.bonus -= AffectedValue;
        Singleton<GameManager>.Instance.Variables.DamageToBossMultiplier.bonus -= SecondaryAffectedValue;
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        // Pausing outside the effect phase leaves the already hidden sprite alone.
        if (CurrentAbilityState != AbilityState.Effect)
            return;

        if (IsAbilityPaused)
        {
            debuffSpriteRenderer.gameObject.SetActive(false);
            debuffSpriteRenderer.transform.DOScale(Vector3.zero, MaximumEffectTime * 0.05f).SetEase(Ease.OutExpo);
            debuffSpriteRenderer.DOFade(0, MaximumEffectTime * 0.05f);
        }
        else
        {
            debuffSpriteRenderer.gameObject.SetActive(true);
            debuffSpriteRenderer.transform.DOScale(Vector3.one * 1.2f, MaximumEffectTime * 0.05f).SetEase(Ease.OutQuad);
            debuffSpriteRenderer.DOFade(1, MaximumEffectTime * 0.05f);
        }
    }

    public override double GetPotentialDPSIncrease()
    {
        // Product of effective DPS, the current total crit rate and the current total crit damage
        // multiplier; for example, 1000 × 0.1 × 2 = 200.
        return Singleton<FleetManager>.Instance.EffectiveDPS * Singleton<GameManager>.Instance.Variables.AllCriticalRate.Value
               * Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.Value;
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        // For example, 10000 maximum health with 15% amplification gives 1500.
        return Singleton<EnemyShipManager>.Instance.MaximumHealth * DamageAmplificationPercentage / 100;
    }
}
