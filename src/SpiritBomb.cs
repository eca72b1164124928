/*
 * A timed ability that, while active, adds a fixed gold amount for each screen tap. The amount
 * comes from the current enemy's gold value and the ability's stat percentage. Init copies
 * configuration from its data and hooks language and level changes so the upgrade text refreshes.
 * TriggerEffect and TriggerCooldown start and stop the visual effect and the tap subscription. The
 * gold that builds up is paid out by GiveReward, which the effect registers with its white-out, as
 * a coin burst at the ball's position.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpiritBomb : AbilityBase
{
    [SerializeField]
    SpiritBombEffect sBombEffect;
    ObscuredDouble GoldToGive;
    ObscuredDouble tapReward;
    SpiritBombData data;
    [HideInInspector]
	public ObscuredFloat BonusPercentageIncreasePerTap;

	public void Init(SpiritBombData data)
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

		BaseStat = data.BaseEnemyGoldPercentagePerTap;
		StatIncreasePerLevel = data.EnemyGoldPercentagePerTapIncreasePerLevel;

		ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels;
		EnemyShipManager.Instance.LevelData.LevelChangedEvent += ProcessLevels;
        ProcessLevels();
	}

    void ProcessLevels(int level)
    {
        ProcessLevels();
    }
	public override void ProcessLevels()
	{
		base.ProcessLevels();
		float calculatedStat = CurrentStatValue;
		// Below level 1 the text previews the first-level value by adding one level's increase.
		if(CurrentLevel < 1)
		{
			calculatedStat += StatIncreasePerLevel;
		}
		// Example: enemy gold of 500 at 2% gives 10 per tap; any result under 1 is raised to 1.
		tapReward = EnemyShipManager.Instance.GetEnemyShipGoldValue() * (calculatedStat / 100f);
        if(tapReward < 1) tapReward = 1;
        string desc = Language.Get(data.Description);
        // The localized text uses X for per-tap gold and Y for the effect time.
        desc = desc.Replace("X", HNExtensions.DoubleToFormattedString(tapReward));
        desc = desc.Replace("Y", MaximumEffectTime.ToString());
        UpgradeStrip.UpdatePanelText(AbilityName, desc, CurrentLevel, UpgradeCost, UnlockLevel, "+" + (NextStatValue - CurrentStatValue) + "% Gold");
	}



    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);
        // Unlike the preview, BonusPercentageIncreasePerTap is added as a fraction, not divided by
        // 100. For example, a stat of 2 and a bonus of 0.01 give 3% of enemy gold.
        tapReward = EnemyShipManager.Instance.GetEnemyShipGoldValue() * ((CurrentStatValue / 100f) + BonusPercentageIncreasePerTap);
        if(tapReward < 1) tapReward = 1;
        // The tally restarts with each activation.
        GoldToGive = 0;
        sBombEffect.gameObject.SetActive(true);
        sBombEffect.StartEffect(EffectiveEffectTime);
        InputHandler.Instance.OnScreenTappedEvent += PlayerTapped;
        UIManager.Instance.feedbackHandler.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }
    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();
		sBombEffect.EndEffect();
        InputHandler.Instance.OnScreenTappedEvent -= PlayerTapped;
    }

	void PlayerTapped(Vector3 pos)
	{
		// A tap that arrives outside the effect state also removes the handler.
		if(CurrentAbilityState != AbilityState.Effect )
		{
            Debug.Log("Spirit Bomb Is deactivated. Unsubscribing from tap event");
			InputHandler.Instance.OnScreenTappedEvent -= PlayerTapped;
			return;
		}
        GoldToGive += tapReward;
		sBombEffect.PlayerTapped();
	}

	public void GiveReward()
	{
		CoinSpawner.Instance.ExplodeFromPosition(GoldToGive, sBombEffect.goldBallPosition);

        UIManager.Instance.feedbackHandler.ShowFeedback(FeedbackType.GoldReward, HNExtensions.DoubleToFormattedString(GoldToGive));

		// Reset after payout, so a second call pays nothing.
		GoldToGive = 0;
	}

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);
        if(CurrentAbilityState != AbilityState.Effect ) return;

        // Pausing during the effect hides the ball and stops counting taps; resuming restores
        // both.
        if(IsAbilityPaused)
        {
            sBombEffect.ChangeEffectState(false);
            InputHandler.Instance.OnScreenTappedEvent -= PlayerTapped;
        }
        else
        {
            sBombEffect.ChangeEffectState(true);
            InputHandler.Instance.OnScreenTappedEvent += PlayerTapped;
        }
    }

	public double SpiritBombGoldPerTap()
	{
		return EnemyShipManager.Instance.GetEnemyShipGoldValue() * ((float)CurrentStatValue / 100f);
	}

	public override double GetPotentialDPSIncrease()
	{
		return 0;
	}
	public override double GetPotentialEnemyHealthReduction()
	{
		return 0;
	}
}
