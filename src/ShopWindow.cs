/*
 * Builds the shop list from a ShopConfig and keeps its currency labels and free-gift button
 * current. Init must run before anything else uses manager: it resets ShopManager.ShopItems, then
 * creates one item model and one prefab box per config entry and links the two. While the window
 * is enabled, currency change events refresh the labels. A three-state gift check (offline,
 * claimable, counting down) drives the claim button: Update redraws the countdown, and a coroutine
 * re-runs the check when the countdown should reach zero. ClaimGift and DisableFreeGiftOverlay
 * fade the reward overlay in and out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopWindow : UIWindow
{
	public void Init()
	{
		this.manager = Singleton<ShopManager>.Instance;
		this.manager.ShopItems = new List<ShopItem>();
		// Consumables, boosts and purchasables each go under their own parent; RestorePurchases
		// entries are skipped and get no box.
		foreach (ShopItemData data in this.Config.consumables)
		{
			this.AddGameItem(data, this.shopItemPrefab, this.oneTimeParent);
		}
		using (List<ShopBoostItemData>.Enumerator enumerator2 = this.Config.boosts.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				ShopBoostItemData data2 = enumerator2.Current;
				this.AddBoostItem(data2, this.shopItemPrefab, this.boostParent);
			}
		}
		foreach (ShopItemData data3 in this.Config.purchaseables)
		{
			if (data3.Type != ShopItemType.RestorePurchases)
			{
				this.AddSKUItem(data3, this.shopSKUPrefab, this.gemParent);
			}
		}
	}

	public override void Show()
	{
		base.Show();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);
		Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Shop", null, false);
	}

	public override void Hide()
	{
		base.Hide();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
	}

	protected override void TweenUpdate()
	{
		// Runs on each frame of the opening scale tween, keeping the list scrolled to the top
		// while the window grows.
		this.scroller.verticalNormalizedPosition = 1f;
	}

	protected override void OnEnable()
	{
		// Subscribes first and then draws once, so the labels are right now and after later
		// changes; the gift overlay is hidden on every enable.
		Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += this.UpdateCrystals;
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += this.UpdateGold;
		this.UpdateCrystals();
		this.UpdateGold();
		this.CheckFreeGift();
		this.freeGiftHolder.gameObject.SetActive(false);
	}

	public void CheckFreeGift()
	{
		// Offline: the button is disabled and shows dashes, and no countdown or re-check runs.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			this._showGiftTimer = false;
			this.claimGiftBtn.interactable = false;
			this.claimGiftTxt.text = "--:--:--";
			this.giftChecker = null;
			this.giftNotif.Show(Notif.AlretType.None);
			return;
		}
		TimeSpan nextFreeGiftIn = Singleton<ShopManager>.Instance.nextFreeGiftIn;
		// Zero or negative remaining time means the gift can be claimed now; the red notification
		// marks it.
		if (nextFreeGiftIn.TotalSeconds <= 0.0)
		{
			this._showGiftTimer = false;
			this.claimGiftBtn.interactable = true;
			this.claimGiftTxt.text = "CLAIM";
			this.giftChecker = null;
			this.giftNotif.Show(Notif.AlretType.Red);
			return;
		}
		// Otherwise Update draws the countdown, and the check runs again once the remaining time
		// has passed.
		this._showGiftTimer = true;
		this.claimGiftBtn.interactable = false;
		this.giftChecker = base.StartCoroutine(this.DelayedGiftCheck(nextFreeGiftIn.TotalSeconds));
		this.giftNotif.Show(Notif.AlretType.None);
	}

	private IEnumerator DelayedGiftCheck(double afterSeconds)
	{
		// Waits out the remaining time, then re-evaluates the button state at the moment the
		// countdown should hit zero.
		yield return new WaitForSeconds((float)afterSeconds);
		this.CheckFreeGift();
		yield break;
	}

	private void Update()
	{
		if (!this._showGiftTimer)
		{
			return;
		}
		TimeSpan nextFreeGiftIn = Singleton<ShopManager>.Instance.nextFreeGiftIn;
		// Days are folded into hours: 1 day, 2 h, 3 min and 4 s shows as 26:03:04.
		this.claimGiftTxt.text = string.Format("{0:00}:{1:00}:{2:00}", nextFreeGiftIn.Hours + nextFreeGiftIn.Days * 24, nextFreeGiftIn.Minutes, nextFreeGiftIn.Seconds);
	}

	protected override void OnDisable()
	{
		Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent -= this.UpdateCrystals;
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= this.UpdateGold;
		// Stops a pending re-check so it does not fire while the window is disabled.
		if (this.giftChecker != null)
		{
			base.StopCoroutine(this.giftChecker);
		}
	}

	private void AddGameItem(ShopItemData data, RectTransform prefab, RectTransform parent)
	{
		// Creates the model, registers it with the manager, spawns its box as the parent's last
		// child, then links both ways: the model keeps the box, and the box gets the model and its
		// data.
		ShopGameItem shopGameItem = new ShopGameItem();
		shopGameItem.SetData(data);
		this.manager.ShopItems.Add(shopGameItem);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab.gameObject, Vector3.zero, Quaternion.identity, parent);
		gameObject.transform.SetAsLastSibling();
		ShopBox component = gameObject.GetComponent<ShopBox>();
		shopGameItem.UIComponent = component;
		component.SetParams(shopGameItem, data);
	}

	private void AddBoostItem(ShopBoostItemData data, RectTransform prefab, RectTransform parent)
	{
		ShopBoostItem shopBoostItem = new ShopBoostItem();
		shopBoostItem.SetData(data);
		this.manager.ShopItems.Add(shopBoostItem);
		// Boosts are also kept in the manager's separate boost list.
		this.manager.boosts.Add(shopBoostItem);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab.gameObject, Vector3.zero, Quaternion.identity, parent);
		gameObject.transform.SetAsLastSibling();
		ShopBox component = gameObject.GetComponent<ShopBox>();
		shopBoostItem.UIComponent = component;
		component.SetParams(shopBoostItem, data);
	}

	private void AddSKUItem(ShopItemData data, RectTransform prefab, RectTransform parent)
	{
		ShopSKUItem shopSKUItem = new ShopSKUItem();
		shopSKUItem.SetData(data);
		this.manager.ShopItems.Add(shopSKUItem);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab.gameObject, Vector3.zero, Quaternion.identity, parent);
		gameObject.transform.SetAsLastSibling();
		ShopSKUBox component = gameObject.GetComponent<ShopSKUBox>();
		shopSKUItem.UIComponent = component;
		component.SetParams(shopSKUItem, data);
		// The SKU1, SKU3 and SKU6 entries also fill the three bars of the no-crystals popup, so
		// that popup shares these item models.
		switch (data.Type)
		{
		case ShopItemType.SKU1:
			Singleton<PopUpManager>.Instance.noCrystalsPopup.MinSKUBar.SetParams(shopSKUItem, data);
			return;
		case ShopItemType.SKU3:
			Singleton<PopUpManager>.Instance.noCrystalsPopup.MidSKUBar.SetParams(shopSKUItem, data);
			return;
		case ShopItemType.SKU6:
			Singleton<PopUpManager>.Instance.noCrystalsPopup.MaxSKUBar.SetParams(shopSKUItem, data);
			return;
		default:
			return;
		}
	}

	private void AddNoAdsBox()
	{
		ShopSKUItem shopSKUItem = new ShopSKUItem();
		shopSKUItem.SetData(this.Config.noAds);
		this.manager.ShopItems.Add(shopSKUItem);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.shopSKUPrefab.gameObject, Vector3.zero, Quaternion.identity, this.boostParent);
		gameObject.transform.SetAsLastSibling();
		ShopSKUBox component = gameObject.GetComponent<ShopSKUBox>();
		shopSKUItem.UIComponent = component;
		component.SetParams(shopSKUItem, this.Config.noAds);
		// The no-ads box starts hidden.
		shopSKUItem.UIComponent.gameObject.SetActive(false);
	}

	public void SetNoAdsBox(bool newState)
	{
		ShopItem item = Singleton<ShopManager>.Instance.GetItem(ShopItemType.HyperDrone);
		item.UIComponent.gameObject.SetActive(newState);
	}

	private void UpdateCrystals()
	{
		// The sprite tag picks the icon from the TextMeshPro sprite asset: 0 for crystals and 1
		// for gold, the same pairing ClaimGift uses.
		this.crystalsTxt.text = "<sprite=0>" + ((double)Singleton<CurrencyManager>.Instance.Crystals.Visual).DoubleToFormattedString();
	}

	private void UpdateGold()
	{
		this.goldTxt.text = "<sprite=1>" + ((double)Singleton<CurrencyManager>.Instance.Gold.Visual).DoubleToFormattedString();
	}

	public void ClaimGift(RewardType rewardType, double reward)
	{
		// Both groups start transparent; the holder fades in over 0.15 s, and the content fades in
		// over 0.25 s once that delay has passed.
		this.freeGiftHolder.alpha = 0f;
		this.freeGiftContainer.alpha = 0f;
		this.freeGiftHolder.gameObject.SetActive(true);
		this.freeGiftHolder.DOFade(1f, 0.15f).SetEase(Ease.Linear);
		this.freeGiftContainer.DOFade(1f, 0.25f).SetDelay(0.15f).SetEase(Ease.Linear);
		this.goldGiftObj.SetActive(rewardType == RewardType.Gold);
		this.crystalGiftObj.SetActive(rewardType == RewardType.Crystals);
		// Any reward type other than Gold gets the crystal sprite, while the gift objects are
		// shown only for an exact Gold or Crystals match.
		this.freeGiftTxt.text = "<size=75%>You got </size>\n" + ((rewardType != RewardType.Gold) ? "<sprite=0>" : "<sprite=1>") + reward.DoubleToFormattedString();
	}

	public void DisableFreeGiftOverlay()
	{
		// Kills running fades on the holder without completing them, so an unfinished fade-in
		// cannot fight the fade-out; the object is deactivated only after the 0.1 s fade ends.
		this.freeGiftHolder.DOKill(false);
		this.freeGiftHolder.DOFade(0f, 0.1f).OnComplete(delegate
		{
			this.freeGiftHolder.gameObject.SetActive(false);
		});
	}

	[SerializeField]
	private ShopConfig Config;

	[SerializeField]
	private TextMeshProUGUI crystalsTxt;

	[SerializeField]
	private TextMeshProUGUI goldTxt;

	[SerializeField]
	private ScrollRect scroller;

	[SerializeField]
	private RectTransform oneTimeParent;

	[SerializeField]
	private RectTransform boostParent;

	[SerializeField]
	private RectTransform gemParent;

	[SerializeField]
	private RectTransform shopItemPrefab;

	[SerializeField]
	private RectTransform shopSKUPrefab;

	[SerializeField]
	private Button claimGiftBtn;

	[SerializeField]
	private TextMeshProUGUI claimGiftTxt;

	[SerializeField]
	private Notif giftNotif;

	[SerializeField]
	private CanvasGroup freeGiftHolder;

	[SerializeField]
	private CanvasGroup freeGiftContainer;

	[SerializeField]
	private TextMeshProUGUI freeGiftTxt;

	[SerializeField]
	private GameObject goldGiftObj;

	[SerializeField]
	private GameObject crystalGiftObj;

	public ShopPopup popup;

	private ShopManager manager;

	/// <summary>
	/// True only while a countdown is pending; gates the per-frame text update.
	/// </summary>
	private bool _showGiftTimer;

	/// <summary>
	/// Handle of the pending re-check, cleared in the offline and claimable branches.
	/// </summary>
	private Coroutine giftChecker;
}
