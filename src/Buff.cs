/*
 * Implements a timed buff ability that raises the global critical-damage multiplier and the
 * attack-speed multiplier while active, then takes the same amounts away when cooldown begins.
 * Init copies settings from a BuffData record into the base ability fields. It also subscribes
 * ProcessLevels to language changes, so the upgrade panel text is rebuilt in the new language.
 * TriggerEffect and TriggerCooldown work as a pair: the amounts added are stored in AffectedValue
 * and SecondaryAffectedValue, so the later subtraction matches exactly even if the level changes
 * during the effect. Pausing only hides or shows the particle and sound; the stat bonuses stay
 * applied.
 */
using UnityEngine;
using CodeStage.AntiCheat;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class Buff : AbilityBase
{
    /// <summary>
    /// Held as an anti-cheat obscured float. It is shown as a whole percentage in the description
    /// and divided by 100 when applied as a bonus.
    /// </summary>
    ObscuredTypes.ObscuredFloat AttackSpeedIncreasePercentage;

    public ParticleSystem BuffParticle;

    private BuffData data;
    /// <summary>
    /// Attack-speed bonus added at trigger time. It is kept so cooldown subtracts exactly what was
    /// added.
    /// </summary>
    float SecondaryAffectedValue;

    public void Init(BuffData data)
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

        BaseStat = data.BaseCritDamageIncreaseMultiplier;
        StatIncreasePerLevel = data.CritDamageIncreaseMultiplierPerLevel;

        AttackSpeedIncreasePercentage = data.AttackSpeedIncreasePercentage;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels; //adding EL
        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        string desc = Language.Get(data.Description);

        // A level-0 ability previews the stat one increment above its current value, so the panel
        // shows what the first level would give.
        float temp = CurrentStatValue;

        if (CurrentLevel < 1)
            temp += StatIncreasePerLevel;

        // Every capital X, Y and Z in the localized text is replaced, so translations must use
        // these letters only as placeholders.
        desc = desc.Replace("X", AttackSpeedIncreasePercentage.ToString());
        desc = desc.Replace("Y", temp.ToString());
        desc = desc.Replace("Z", MaximumEffectTime.ToString());

        // The last argument is the per-level gain; for example, a next value of 2.5 and a current
        // value of 2.0 give "+0.5x DMG".
        UpgradeStrip.UpdatePanelText(AbilityName, desc, CurrentLevel, (double)UpgradeCost, UnlockLevel, "+" + ((float)NextStatValue - CurrentStatValue) + "x DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        BuffParticle.gameObject.SetActive(true);
        BuffParticle.Play(true);

        // Crit damage is added as a raw multiplier, while attack speed is a percent converted to a
        // fraction: 20 becomes 0.2.
        AffectedValue = CurrentStatValue;
        SecondaryAffectedValue = AttackSpeedIncreasePercentage / 100;

        Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.bonus += AffectedValue;
        Singleton<GameManager>.Instance.Variables.AllASMultiplier.bonus += SecondaryAffectedValue;

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_OVERDRIVE);

        Singleton<UIManager>.Instance.feedbackHandler.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        BuffParticle.Stop(true);
        BuffParticle.gameObject.SetActive(false);

        Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.bonus -= AffectedValue;
        Singleton<GameManager>.Instance.Variables.AllASMultiplier.bonus -= SecondaryAffectedValue;

        Singleton<AudioManager>.Instance.StopClip(AudioConstants.SFX_ABILITY_OVERDRIVE);
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        // Outside the effect phase there is no particle or sound to hide or restore.
        if (CurrentAbilityState != AbilityState.Effect)
            return;

        if (IsAbilityPaused)
        {
            BuffParticle.Stop(true);
            BuffParticle.gameObject.SetActive(false);

            Singleton<AudioManager>.Instance.StopClip(AudioConstants.SFX_ABILITY_OVERDRIVE);
        }
        else
        {
            BuffParticle.gameObject.SetActive(true);
            BuffParticle.Play(true);

            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_OVERDRIVE);
        }
    }

    public float AttackSpeedIncrease()
    {
        return AttackSpeedIncreasePercentage;
    }

    public override double GetPotentialDPSIncrease()
    {
        // For example, DPS 1000, attack speed 20%, crit rate 0.1 and stat 1.5 give 200 + 150 =
        // 350.
        return Singleton<FleetManager>.Instance.EffectiveDPS * AttackSpeedIncreasePercentage / 100 +
               Singleton<FleetManager>.Instance.EffectiveDPS 
               * Singleton<GameManager>.Instance.Variables.AllCriticalRate.Value 
               * CurrentStatValue;
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        return 0;
    }
}
