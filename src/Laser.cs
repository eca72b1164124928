/*
 * Implements a laser ability that plays a particle effect and darkens the background during its
 * effect, then deals one hit to the enemy when cooldown begins. The hit equals the ship's
 * current-level damage times the level-scaled multiplier. It goes to the single enemy or is shared
 * across a swarm. ProcessLevels computes cost and stats itself instead of calling the base
 * version.
 */
using UnityEngine;
using PathologicalGames;

public class Laser : AbilityBase
{
    public ParticleSystem LaserParticle;

    private LaserData data;

    public double LaserDamage => Singleton<GameManager>.Instance.PlayerShipObject.GetCurrentLevelDamage() * CurrentStatValue;

    public void Init(LaserData data)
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

        BaseStat = data.BaseMultiplier;
        StatIncreasePerLevel = data.MultiplierIncreasePerLevel;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels; //adding EL

        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        // Cost grows geometrically with level, and the discount cannot push it below 2% of the
        // full price. For example, base 100, coefficient 1.5, level 2 and discount 0.1 give 100 ×
        // 2.25 × 0.9 = 202.5. At level 0 the cost is 0.
        if (CurrentLevel != 0)
            UpgradeCost = (BaseUnlockCost * System.Math.Pow(UnlockCostMultiplier, CurrentLevel)) * Mathf.Max(0.02f, 1 - Singleton<GameManager>.Instance.Variables.UpgradeDiscount.Value);
        else
            UpgradeCost = 0;

        // Linear stat: base 2, step 0.5 and level 3 give 3.5, with a next value of 4.
        CurrentStatValue = BaseStat + (StatIncreasePerLevel * CurrentLevel);
        NextStatValue = CurrentStatValue + StatIncreasePerLevel;

        Evaluate();

        float temp = CurrentStatValue;

        if (CurrentLevel < 1)
            temp += StatIncreasePerLevel;

        UpgradeStrip.UpdatePanelText(AbilityName, Language.Get(data.Description).Replace("X", temp.ToString()), CurrentLevel, (double)UpgradeCost, UnlockLevel,
                                     "+" + ((float)NextStatValue - CurrentStatValue) + "x DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        LaserParticle.gameObject.SetActive(true);
        LaserParticle.Play(true);

        Singleton<BGManager>.Instance.FadeToBlack();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_LAZER);

        Singleton<UIManager>.Instance.feedbackHandler.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        Vector3 pos = Vector3.zero;

        // The hit point is the enemy position shifted sideways by up to half a unit either way.
        pos.x = Random.Range(-0.5f, 0.5f);
        pos += Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform.position;

        // Swarms split the damage through DistributeDamage; a single enemy takes it directly.
        if (!Singleton<EnemyShipManager>.Instance.IsSwarm)
            Singleton<EnemyShipManager>.Instance.TakeDamage(LaserDamage, DamageType.Ability, pos);
        else
            Singleton<EnemyShipManager>.Instance.ActiveSwarm.DistributeDamage(LaserDamage, DamageType.Ability, pos);

        LaserParticle.gameObject.SetActive(false);
    }

    public override double GetPotentialDPSIncrease()
    {
        return 0;
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        return LaserDamage;
    }
}
