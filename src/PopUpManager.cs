/*
 * Shows the game's modal popups and tracks whether the rating and Facebook prompts are still due.
 * Generic one-button, two-button, notification and QTE popups are spawned from the "Popups" pool,
 * centred on their anchors, moved to the last sibling and then filled from PopupData held in
 * config; the other popups are serialized instances that are shown directly. Load must run before
 * anything else, because it initializes config and the dialogue handler, caches the window
 * tracker, restores the rating and notification flags from save data and hooks level events. Save
 * writes those flags back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopUpManager : Singleton<PopUpManager>
{
	[SerializeField]
	private PopupConfig config;

	public DialogueHandler dialogueHandler;

	public GalaxyDialogue galaxyDialogue;

	[SerializeField]
	private RectTransform oneButtonPopupPrefab;

	[SerializeField]
	private RectTransform twoButtonPopupPrefab;

	[SerializeField]
	private RectTransform notifPopupPrefab;

	[SerializeField]
	private RectTransform premiumQTEPopupPrefab;

	[SerializeField]
	private RectTransform adQTEPopupPrefab;

	public NoCrystalsPopup noCrystalsPopup;

	public NoGoldPopup noGoldPopup;

	[SerializeField]
	private FBPopup fbPopup;

	[SerializeField]
	private FeedbackPopup feedbackPopup;

	[SerializeField]
	private VoucherPopup voucherPopup;

	[SerializeField]
	private TwoButtonPopup quitPopup;

	[SerializeField]
	private RepairPopup repairPopup;

	[SerializeField]
	private Mailer mailer;

	[SerializeField]
	private TechHelpWindow fightHelp;

	[SerializeField]
	private UIPopup endPopup;

	[SerializeField]
	private int fbPopupDistance = 201;

	[SerializeField]
	private int ratingPopupLevel = 502;

	[SerializeField]
	private int ratingCrystalReward = 25;

	public Sprite defaultButton;

	public Sprite confirmButton;

	private bool rated;

	private bool ratingPopupShown;

	public bool ShowDailyBossNotifPopup = true;

	public bool ShowFleetShipNotifPopup = true;

	public bool ShowExpedetionsNotifPopup = true;

	public int RatingReward { get { return ratingCrystalReward; } }

	private WindowTracker windowTracker;

	public void Load()
	{
		config.Init();
		dialogueHandler.Init();

		windowTracker = UIManager.Instance.windowTracker;

		rated = SaveManager.Instance.WorkingGameData.Settings.RatingDone;
		ratingPopupShown = SaveManager.Instance.WorkingGameData.Settings.RatingShown;

		// notifPopups packs the three opt-out flags by index (0 daily boss, 1 fleet ship, 2
		// expeditions). Any stored value other than 1 reads as off, and Save writes each flag back
		// as 1 or 0.
		ShowDailyBossNotifPopup = SaveManager.Instance.WorkingGameData.Settings.notifPopups[0] == 1;
		ShowFleetShipNotifPopup = SaveManager.Instance.WorkingGameData.Settings.notifPopups[1] == 1;
		ShowExpedetionsNotifPopup = SaveManager.Instance.WorkingGameData.Settings.notifPopups[2] == 1;

		if (rated)
		{
			// Once rated, the rating check is never needed. Removing a handler that was never
			// added does nothing to a C# event, so this line is harmless on a fresh load.
			EnemyShipManager.Instance.LevelData.OnLevelIncrementEvent -= CheckForRatingLevel;
		}
		else
		{
			EnemyShipManager.Instance.LevelData.OnLevelIncrementEvent += CheckForRatingLevel;
		}

		// The Facebook check is hooked only while the reward is unclaimed, the level is still
		// below fbPopupDistance (201 by default) and no research has been done. Loading past that
		// level, or with research started, means the prompt is never hooked for this session.
		if(!ObscuredPrefs.GetBool("FacebookRewardGiven") && EnemyShipManager.Instance.LevelData.CurrentLevel < fbPopupDistance && ResearchHandler.Instance.ResearchLevel == 0)
		{
			EnemyShipManager.Instance.LevelData.LevelChangedEvent += CheckForFacebookPopup;
		}
	}

	public void Save()
	{
		SaveManager.Instance.WorkingGameData.Settings.RatingDone = rated;
		SaveManager.Instance.WorkingGameData.Settings.RatingShown = ratingPopupShown;
		
		SaveManager.Instance.WorkingGameData.Settings.notifPopups[0] = ShowDailyBossNotifPopup ? 1 : 0;
		SaveManager.Instance.WorkingGameData.Settings.notifPopups[1] = ShowFleetShipNotifPopup ? 1 : 0;
		SaveManager.Instance.WorkingGameData.Settings.notifPopups[2] = ShowExpedetionsNotifPopup ? 1 : 0;  
	}

	public void ShowRatingPopup()
	{
		// The flag is set even when the player has already rated, so CheckForRatingLevel unhooks
		// itself on the next level increment either way.
		ratingPopupShown = true;

		if (!rated)
		{
			PopupData data = config.ratingPopup;
			// The button label ends with the crystal sprite tag and the reward, giving for example
			// " <sprite=0> 25" after the localized word with the default reward of 25.
			data.button1Txt = Language.Get("POPUP_BTN_RATE") + "  <sprite=0> " + RatingReward;

			// Only the primary button has an action: it opens the store page and grants the
			// reward. The secondary button gets null.
			ShowTwoButtonPopup (data, delegate {
				HandleRatingBtn ();
			}, null);
		}
		else
		{
			Debug.Log("Rating popup already shown.");
		}
	}

	public void ShowAcoountConflictPopup(Action primary, Action secondary)
	{
		ShowTwoButtonPopup (config.accountConflictPopup, primary, secondary);
	}

	public void ShowBanned()
	{
		ShowOneButtonPopup (config.banPopup, mailer.ShowDefaultMailWindow);
	}

	public void ShowNoAds(bool overrideParent = false)
    {
		ShowOneButtonPopup(config.noAdsPopup,null,overrideParent);

    }

	public void ShowNoInternet()
	{
		ShowOneButtonPopup (config.noInternetPopup, null);
	}

	public void ShowForceUpdate()
	{
		ShowOneButtonPopup (config.forceUpdatePopup, delegate {
			OpenAppStoreLinks ();
		});
	}

	public void ShowForceQuit()
	{
		ShowOneButtonPopup (config.forceQuitPopup, windowTracker.QuitGame);
	}

	public void ShowQuitPopup()
	{
		quitPopup.Show (config.quitPopup, windowTracker.QuitGame);
	}

	public void HandleRatingBtn()
	{
		OpenAppStoreLinks ();
		RatingDone ();
	}

	/// <summary>
	/// Level-increment handler; the amt argument is not used. It unhooks itself once the player has
	/// rated or seen the popup, or on reaching ratingPopupLevel outside a simulation, where it shows the popup.
	/// </summary>
	public void CheckForRatingLevel(int amt)
	{
		if (rated || ratingPopupShown)
		{
			EnemyShipManager.Instance.LevelData.OnLevelIncrementEvent -= CheckForRatingLevel;
		}
		else
		{
			// Simulated progress never triggers the prompt, so the handler stays hooked until a
			// real level reaches the threshold.
			if (EnemyShipManager.Instance.LevelData.CurrentLevel >= ratingPopupLevel && !SimulationManager.Instance.IsSimulated)
			{
				EnemyShipManager.Instance.LevelData.OnLevelIncrementEvent -= CheckForRatingLevel;
				ShowRatingPopup ();
			}
		}
	}

	public void ShowFBPopup()
	{
		fbPopup.Show ();
	}

	public void HideFBPopup()
	{
		fbPopup.Hide ();
	}

	private void CheckForFacebookPopup()
	{
		if(EnemyShipManager.Instance.LevelData.CurrentLevel >= fbPopupDistance)
		{
			// Could be signed in via other means
			if(LoginHandler.Instance.isLoggedInToFacebook)
			{
				ObscuredPrefs.SetBool("FacebookRewardGiven", true);
				EnemyShipManager.Instance.LevelData.LevelChangedEvent -= CheckForFacebookPopup;
			}
			else
			{
				ShowFBPopup();
			}
		}
	}

	public void ShowVoucherPopup()
	{
		// Moving it to the last sibling draws it above its siblings, because later siblings render
		// on top in Unity UI. The same holds for the other direct Show calls.
		voucherPopup.transform.SetAsLastSibling ();
		voucherPopup.Show (config.voucherPopup, null);
	}

	public void UpdateVoucherError(string msg)
	{
		voucherPopup.UpdateMessage (msg);
	}

	public void ShowFeedbackPopup()
	{
		feedbackPopup.transform.SetAsLastSibling();
		feedbackPopup.Show(config.feedbackPopup, mailer.ShowDefaultMailWindow);
	}

	public void HideFeedbackPopup()
	{
		feedbackPopup.Hide();
	}

	public void ShowBossNotifPopup()
	{
		if(ShowDailyBossNotifPopup)
		{
			ShowNotifPopup (config.dailyBossNotifPopup, CustomNotificationTypes.DailyBoss, null, null);
		}
	}

	public void ShowGoldNotifPopup()
	{
		if(ShowFleetShipNotifPopup)
		{
			ShowNotifPopup (config.goldNotifPopup, CustomNotificationTypes.NextFleetShipUnlock, null, null);
		}
	}

	public void ShowExpedetionNotifPopup()
	{
		if(ShowExpedetionsNotifPopup)
		{
			AnalyticsHandler.Instance.RaiseAnalyticsEvent("ExpeditionEvent:ExpeditionNotificationWindowSeen");
			ShowNotifPopup(config.expeditionsNotifPopup, CustomNotificationTypes.Expedetions, null, null);
		}
	}

	public void ShowNoCrystalsPopup()
	{
		noCrystalsPopup.transform.SetAsLastSibling ();
		noCrystalsPopup.Show ();
	}

	/// <summary>
	/// Only transforms the pool reports as spawned are despawned, so passing a popup that was never
	/// pooled, or was already returned, does nothing.
	/// </summary>
	public void UnloadPopup(Transform tr)
	{
		if (PoolManager.Pools["Popups"].IsSpawned(tr))
		{
			PoolManager.Pools["Popups"].Despawn(tr);
		}
	}

	public void OpenAppStoreLinks()
	{
		string appStoreLink = string.Empty;

		// The link is always the Google Play one supplied by LoginHandler, whatever the platform.
		appStoreLink = LoginHandler.Instance.GooglePlayLink;

		Application.OpenURL (appStoreLink);
	}


	/// <summary>
	/// The guard grants the crystals at most once. The flag is also written straight into the
	/// working save data, so it persists even if Save is not called before the next save.
	/// </summary>
	public void RatingDone()
	{
		if (!rated)
		{
			rated = true;
			SaveManager.Instance.WorkingGameData.Settings.RatingDone = true;

			// Give reward
			CrystalSpawner.Instance.Explode (ratingCrystalReward, 2);
		}
	}

	/// <summary>
	/// With overrideParent the popup is moved up to its pool parent's own parent, taking it out of
	/// the usual popup container. This is done before centring, so the zero anchored position
	/// applies under the new parent.
	/// </summary>
	private void ShowOneButtonPopup(PopupData data, Action action, bool overrideParent = false)
	{
		var popupTransform = PoolManager.Pools["Popups"].Spawn(oneButtonPopupPrefab);

        if(overrideParent)
            popupTransform.SetParent(popupTransform.parent.parent);

        popupTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		OneButtonPopup popup = popupTransform.GetComponent<OneButtonPopup>();

		popup.transform.SetAsLastSibling ();
		popup.Show (data, action);
	}

	private void ShowTwoButtonPopup(PopupData data, Action action, Action secondaryAction)
	{
		var popupTransform = PoolManager.Pools["Popups"].Spawn(twoButtonPopupPrefab);

		popupTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		TwoButtonPopup popup = popupTransform.GetComponent<TwoButtonPopup>();

		popup.transform.SetAsLastSibling ();
		popup.Show (data, action, secondaryAction);
	}

	/// <summary>
	/// Unlike the config-driven popups, this one builds its PopupData fresh, with fixed English
	/// title and button labels around the caller's message.
	/// </summary>
	public void ShowConfirmationPopup(string msg, Action action, Action secondaryAction)
	{
		var popupTransform = PoolManager.Pools["Popups"].Spawn(twoButtonPopupPrefab);

		popupTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		PopupData data = new PopupData();

		data.title = "ARE YOU SURE?";
		data.button1Txt = "YES";
		data.button2Txt = "NO";
		data.description = msg;

		TwoButtonPopup popup = popupTransform.GetComponent<TwoButtonPopup>();

		popup.transform.SetAsLastSibling ();
		popup.Show (data, action, secondaryAction);
	}

	private void ShowNotifPopup(PopupData data, CustomNotificationTypes notifType, Action action, Action secondaryAction)
	{
		var popupTransform = PoolManager.Pools["Popups"].Spawn(notifPopupPrefab);

		popupTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		NotificationPopup popup = popupTransform.GetComponent<NotificationPopup>();

		popup.transform.SetAsLastSibling ();
		popup.Show (data, notifType, action, secondaryAction);
	}

	/// <summary>
	/// Looks up the popup data by ad type in config.adQTEPopups. For AdQTEType.None it shows
	/// nothing and returns null, so callers must check the result before using it.
	/// </summary>
	public QTEPopup ShowAdQTEPopup(AdQTEType adType, string msgValue = null, string msg2 = "")
	{
		var popupTransform = PoolManager.Pools["Popups"].Spawn(adQTEPopupPrefab);

		popupTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		if (adType != AdQTEType.None)
		{
			AdQTEPopup popup = popupTransform.GetComponent<AdQTEPopup>();
			popup.transform.SetAsLastSibling();
			popup.Show(config.adQTEPopups[adType], msgValue, msg2);

			return popup;
		}

		return null;
	}

	/// <summary>
	/// Works like ShowAdQTEPopup, passing the cost on to the popup. It returns null for
	/// PremiumQTEType.None.
	/// </summary>
	public QTEPopup ShowPremiumQTEPopup(PremiumQTEType premiumType, int cost, string msgValue = null)
	{
		var popupTransform = PoolManager.Pools["Popups"].Spawn(premiumQTEPopupPrefab);

		popupTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		if (premiumType != PremiumQTEType.None)
		{
			PremiumQTEPopup popup = popupTransform.GetComponent<PremiumQTEPopup>();
			popup.transform.SetAsLastSibling();
			popup.Show(config.premiumQTEPopups[premiumType], cost, msgValue);

			return popup;
		}

		return null;
	}

	public void ShowRepairPopup(FleetShip ship)
	{
		repairPopup.transform.SetAsLastSibling ();
		repairPopup.Show(ship);
	}

	/// <summary>
	/// The help window is deferred through a coroutine on this component, so it stops if this
	/// object is deactivated before the dialogue closes.
	/// </summary>
	public void ShowFightHelp()
	{
		StartCoroutine(DelayedHelpShow());
	}

	public void ShowEndPopup()
	{
		endPopup.Show();
	}

	IEnumerator DelayedHelpShow()
	{
		// The condition is polled each frame until no galaxy dialogue is showing, which keeps the
		// help window from opening on top of a dialogue.
		yield return new WaitUntil (() => !GalaxyDialogue.isShowing);

		fightHelp.Show ();
	}
}
