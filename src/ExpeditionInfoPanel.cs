/*
 * Shows the result of one finished expedition for the selected captain and pays out its reward.
 * Show reads the captain's linked expedition, fills the card and calls CalculateRewards, which
 * sets GoldReward and CrystalReward and plays or resets the doubling effect. DoubleReward can
 * raise the multiplier through a rewarded ad. After that, CollectReward or Resend spends the
 * computed rewards and clears LinkedExpedition. While an expedition is linked, Update and
 * UpdateText keep the time and the localized text current.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using System;
using PathologicalGames;

public class ExpeditionInfoPanel : UIWindow
{
	#region Inspector Variables
	[SerializeField] private Image card_bg;
	[SerializeField] private TextMeshProUGUI expeditionName;
	[SerializeField] private TextMeshProUGUI expeditionTime;
	[SerializeField] private TextMeshProUGUI expeditionDesc;
	[SerializeField] private TextMeshProUGUI enemiesKilledTxt;

	[SerializeField] private TextMeshProUGUI progressTxt;
	[SerializeField] private GameObject TimerHolder;
	[SerializeField] private Color progressColor;
	[SerializeField] private Color completeColor;

	[SerializeField] private GameObject[] stars;

	[SerializeField] private GameObject rewardHolder;

	[SerializeField] float minHeight;
	[SerializeField] float maxHeight;

	[Space]

	[SerializeField] private Button DoubleRewardButton;

	[SerializeField] private TextMeshProUGUI goldRewardText;
	[SerializeField] private TextMeshProUGUI crystalRewardText;

	[SerializeField] private ParticleSystem doubleEffect;
	[SerializeField] private CanvasGroup doubleEffectCanvas;
	[SerializeField] private GameObject rewardDoubledMessage;

	[SerializeField] private AnimationCurve curve;
	#endregion

	/// <summary>
	/// Set in Show and cleared by CollectReward and Resend; Update and UpdateText do nothing while
	/// it is null.
	/// </summary>
	private Expedition LinkedExpedition;

	[SerializeField] private double GoldReward;
	[SerializeField] private double CrystalReward;

	public Button collectButton;
	public Button resendButton;
	/// <summary>
	/// Kill count read once in Show, so UpdateText can rebuild the kills line after a language
	/// change.
	/// </summary>
	private int kills;

	private void Start()
	{
		// UpdateText re-applies the localized strings whenever the language changes.
		Language.LanguageChangeEvent += UpdateText;
	}

	public override void Show()
	{
		base.Show();

		// Requires ExpeditionManager.SelectedCaptain to be set before Show, as
		// ShowExpeditionInfoPanel does.
		LinkedExpedition = Singleton<ExpeditionManager>.Instance.SelectedCaptain.LinkedExpedition;
		// With ads removed the reward starts out doubled, which also hides the double button and
		// shows rewardDoubledMessage in CalculateRewards.
		LinkedExpedition.IsRewardDoubled = Singleton<ShopManager>.Instance.adsRemoved;

		card_bg.sprite = LinkedExpedition.Data.Background;
		expeditionName.text = Language.Get(LinkedExpedition.Data.Name);


		// Activates the first LootRating stars: with five stars and a rating of 3, stars 0 to 2
		// show and the rest are hidden.
		for (int loop = 0; loop < stars.Length; loop++)
		{
			stars[loop].gameObject.SetActive(loop < LinkedExpedition.Data.LootRating);
		}

		rewardHolder.SetActive(true);
		enemiesKilledTxt.gameObject.SetActive(true);
		TimerHolder.SetActive(false);

		kills = LinkedExpedition.GetGenemyKillCount();

		enemiesKilledTxt.text = Language.Get("EXPEDETIONS_ENEMIES_KILLED") + " " + kills;

		// Kills any tween on the progress text before setting its completed text and color.
		progressTxt.DOKill();
		progressTxt.text = Language.Get("EXPEDETION_COMPLETE");
		progressTxt.color = completeColor;

		expeditionDesc.gameObject.SetActive(true);
		expeditionDesc.text = Language.Get(LinkedExpedition.Data.Completion);

		CalculateRewards();

		DoubleRewardButton.interactable = !LinkedExpedition.IsRewardDoubled;
		DoubleRewardButton.gameObject.SetActive(!LinkedExpedition.IsRewardDoubled);

		Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:Expedition:Seen");
	}

	public override void Hide()
	{
		base.Hide();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SETTINGS_CLOSE);
	}

	public void CollectReward()
	{
		// The expedition is reset before payout; GoldReward and CrystalReward keep the values
		// computed in CalculateRewards.
		LinkedExpedition.ResetExpedition();

		if (!LinkedExpedition.IsRewardDoubled)
		{
			// The Claimed event is raised only for rewards that were not doubled.
			Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ExpeditionEvent:Expedition_" + LinkedExpedition.Data.Index + ":Claimed");
		}
		
		Singleton<CoinSpawner>.Instance.Explode(GoldReward);

		if (CrystalReward > 0)
		{
			Singleton<CrystalSpawner>.Instance.Explode((int)CrystalReward, 2);
		}

		Singleton<UIManager>.Instance.feedbackHandler.ShowExpedetionRewardFeedback(GoldReward.DoubleToFormattedString(), ((int)CrystalReward).ToString());
		Hide();

		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_GOLD);
		

		LinkedExpedition = null;
	}

	public void DoubleReward()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Singleton<PopUpManager>.Instance.ShowNoInternet();
			return;
		}

		// With internet but no ad ready, a no-ads popup is shown and the reward is still doubled,
		// logged as Doubled_withoutAd.
		if (Singleton<AdsManager>.Instance.isAdReady)
        {
            Singleton<AdsManager>.Instance.ShowRewardedAd(() =>
            {
                TriggerDoubleReward();

            }, "expedition");
		}
		else
        {
			Singleton<PopUpManager>.Instance.ShowNoAds(false);
			TriggerDoubleReward(false);
        }
    }

    /// <summary>
    /// Marks the expedition doubled and recomputes the rewards, which also hides the double button
    /// and plays the doubling effect.
    /// </summary>
    private void TriggerDoubleReward(bool adSeen = true)
    {
        LinkedExpedition.IsRewardDoubled = true;

        CalculateRewards();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_QTE_TAP);

        if (adSeen)
		{
			Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:Expedition:Doubled");
		}
		else
		{
			Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:Expedition:Doubled_withoutAd");
		}
    }

    public void Resend()
	{
		// Resending pays the same GoldReward and CrystalReward as collecting, but raises no
		// analytics event and shows no reward feedback.
		LinkedExpedition.ResendExpedition();
		LinkedExpedition = null;

		Singleton<CoinSpawner>.Instance.Explode(GoldReward);

		if (CrystalReward > 0)
		{
			Singleton<CrystalSpawner>.Instance.Explode((int)CrystalReward, 2);
		}

		Hide();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_GOLD);
	}


	private void Update()
	{

		if (LinkedExpedition == null)
			return;

		ExpeditionState state = LinkedExpedition.CurrentState;

		if (state != ExpeditionState.InProgress)
			return;

		// Builds the remaining time from hours, minutes and seconds parts, each shown only when
		// above zero. Seconds appear only when no hours remain, so 3725 s shows just the hours and
		// minutes parts. TimeSpan.Hours excludes whole days.
		TimeSpan time_left = TimeSpan.FromSeconds(LinkedExpedition.TimeLeft);
		expeditionTime.text = (time_left.Hours > 0 ? time_left.Hours + " " + Language.Get("TIME_HOURS") + " " : string.Empty) + (time_left.Minutes > 0 ? time_left.Minutes + " " + Language.Get("TIME_MINUTES") + " " : string.Empty) + ((time_left.Seconds > 0 && time_left.Hours <= 0) ? time_left.Seconds + " " + Language.Get("TIME_SECONDS") + " " : string.Empty);
	}

	private void CalculateRewards()
	{
		// Counts as doubled when ads are removed or the expedition was already doubled.
		bool rewardDoubled = Singleton<ShopManager>.Instance.adsRemoved || LinkedExpedition.IsRewardDoubled;

		DoubleRewardButton.interactable = !rewardDoubled;
		DoubleRewardButton.gameObject.SetActive(!rewardDoubled);
		rewardDoubledMessage.SetActive(Singleton<ShopManager>.Instance.adsRemoved);

		ShowDoubleEffect(rewardDoubled);
		
		// Doubling adds 0.5, and an IncreaseRewardAmount perk adds PercentageAmount/100. Doubled
		// with a perk of 20 gives 1.7, so a GoldRewardAmount of 10 and a ship gold value of 100
		// yield 1700 gold. Crystals are not multiplied.
		float multiplier = rewardDoubled ? 1.5f : 1f;

		if (LinkedExpedition.LinkedCaptain.Data.PerkType == CaptainPerkType.IncreaseRewardAmount)
		{
			multiplier += LinkedExpedition.LinkedCaptain.Data.PercentageAmount/100f;
		}

		GoldReward = multiplier * LinkedExpedition.Data.GoldRewardAmount * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue();
		CrystalReward = LinkedExpedition.Data.CrystalRewardAmount;

		goldRewardText.text = "<sprite=1>" + GoldReward.DoubleToFormattedString();
		crystalRewardText.text = "<sprite=0>" + CrystalReward.DoubleToFormattedString();

		crystalRewardText.gameObject.SetActive(CrystalReward > 0);
	}

	private void ShowDoubleEffect(bool isDoubled)
    {
		// Resets the effect to five times scale and zero alpha, the starting pose that the doubled
		// branch tweens from.
		if(isDoubled == false)
        {
			doubleEffect.gameObject.SetActive(false);
			doubleEffectCanvas.transform.localScale = Vector3.one * 5;
			doubleEffectCanvas.alpha = 0;

			goldRewardText.color = Color.white;
			crystalRewardText.color = Color.white;
			return;
        }

		// Scales in over 0.5 s and fades in over 0.3 s, then shakes the reward texts at 0.75 s and
		// recolors them at 1 s.
		doubleEffect.gameObject.SetActive(true);
		doubleEffectCanvas.transform.DOScale(Vector3.one, 0.5f);
		doubleEffectCanvas.DOFade(1, 0.3f).SetEase(curve);
		
		goldRewardText.DOColor(completeColor, 0.25f).SetDelay(1);
		crystalRewardText.DOColor(completeColor, 0.25f).SetDelay(1);

		goldRewardText.rectTransform.DOShakeScale(0.2f, 0.7f, 5, 90, true).SetDelay(0.75f);
		crystalRewardText.rectTransform.DOShakeScale(0.2f, 0.7f, 5, 90, true).SetDelay(0.75f);
	}

	/// <summary>
	/// Refreshes the localized text for whichever state the linked expedition is in; other states
	/// leave the progress and description text as they were.
	/// </summary>
	public void UpdateText()
	{
		if (LinkedExpedition == null)
			return;

		expeditionName.text = Language.Get(LinkedExpedition.Data.Name);

		TimeSpan time_left = TimeSpan.FromSeconds(LinkedExpedition.TimeLeft);
		expeditionTime.text = (time_left.Hours > 0 ? time_left.Hours + " " + Language.Get("TIME_HOURS") + " " : string.Empty) + (time_left.Minutes > 0 ? time_left.Minutes + " " + Language.Get("TIME_MINUTES") + " " : string.Empty) + ((time_left.Seconds > 0 && time_left.Hours <= 0) ? time_left.Seconds + " " + Language.Get("TIME_SECONDS") + " " : string.Empty);

		switch (LinkedExpedition.CurrentState)
		{
			case ExpeditionState.InProgress:
				progressTxt.text = Language.Get("EXPEDITION_POPUP_IN_PROGRESS");
				expeditionDesc.text = Language.Get(LinkedExpedition.Data.Info);
				break;

			case ExpeditionState.Completed:
				enemiesKilledTxt.text = Language.Get("EXPEDETIONS_ENEMIES_KILLED") + " " + kills;
				progressTxt.text = Language.Get("EXPEDETION_COMPLETE");
				expeditionDesc.text = Language.Get(LinkedExpedition.Data.Completion);
				break;
		}
	}
}
