/*
 * Shop tile for one item. SetParams binds a ShopItem and its display data, sets the icon and
 * texts, and spawns the item's pooled particle effect under the icon once. It also subscribes to
 * crystal changes, and to level increments for the gold burst item, before the first Evaluate and
 * UpdateVisuals. Evaluate enables the buttons from the item's usability and cost. Update
 * re-enables the item after its reuse delay and keeps the ability refresh cost current. SKU items
 * are bought directly, while other items open a confirmation popup whose answer comes back through
 * BuyItem.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;
using PathologicalGames;

public class ShopBox : UIStrip
{
	[SerializeField] protected Image icon;
	[SerializeField] protected TextMeshProUGUI headerTxt;
	[SerializeField] protected TextMeshProUGUI descriptionTxt;
	[SerializeField] protected TextMeshProUGUI costTxt;
	[SerializeField] GameObject disabledBox;
	[SerializeField] protected Button bg;
	public Button ActionButton;

	public delegate void OnShipItemUsed();
	public OnShipItemUsed OnShipItemUsedEvent;

	protected ShopItem item = null;
	protected ParticleSystem uiEffect;
	ShopSKUItem _skuItem;

	protected override void OnEnable()
	{
		// There is nothing to play until SetParams has bound an item and an effect; base.OnEnable
		// is skipped too in that case, so a pending visual update does not run.
		if (item == null || uiEffect == null) return;

		uiEffect.gameObject.SetActive(true);
		uiEffect.Play(true);
		base.OnEnable();

		if (item.Type == ShopItemType.GoldBurst)
		{
			descriptionTxt.text = Language.Get(item.Description).Replace("X", ShopManager.Instance.GoldenShipmentGoldAmount.DoubleToFormattedString());
		}


	}

	protected override void OnDisable()
	{
		// The base runs first so _updated is cleared even when there is no effect to stop.
		base.OnDisable();

		if (item == null || uiEffect == null) return;

		uiEffect.Stop(true);
		uiEffect.gameObject.SetActive(false);
	}

	void Update()
	{
		if (item == null) return;

		// A lastUseTime of 0 means no cooldown is running. For example, if the item is used at
		// time 100 with reUseDelay 30, the buttons stay disabled until Time.time passes 130; then
		// the item becomes usable and the timer resets to 0.
		if (item.lastUseTime > 0)
		{
			if (Time.time - item.lastUseTime > item.reUseDelay)
			{
				item.canBeUsed = true;
				item.lastUseTime = 0;
				Evaluate();
			}
			else
			{
				ActionButton.interactable = false;
				bg.interactable = false;
			}
		}

		if (item.Type == ShopItemType.AbilityRefresh)
		{
			item.SetCost(int.Parse(ShopManager.Instance.CooldownResetCost.ToString()));
			Evaluate();
			UpdateVisuals();
		}
	}

	public void UpdateForGoldShipment(int lvl)
	{
		UpdateVisuals();
	}

	public void SetFreeGoldShipment()
	{
		item.ForceEnabled = true;
		UpdateVisuals();
	}

	public override void SetParams(object data)
	{
	}

	public void SetParams(ShopItem item, ShopItemData data)
	{
		this.item = item;
		icon.sprite = data.Icon;
		headerTxt.text = Language.Get(item.itemName);

		if (item.Type == ShopItemType.GoldBurst)
		{
			descriptionTxt.text = Language.Get(item.Description).Replace("X", ShopManager.Instance.GoldenShipmentGoldAmount.DoubleToFormattedString());
		}
		else
		{
			descriptionTxt.text = Language.Get(item.Description);
		}

		// The effect is spawned only while none exists yet, so binding the box again keeps the
		// first effect.
		if (data.uiEffect != null && uiEffect == null)
		{
			var clone = PoolManager.Pools["UIPool"].Spawn(data.uiEffect.transform);
			clone.SetParent(icon.transform);
			clone.SetAsLastSibling();
			clone.rotation = data.uiEffect.transform.rotation;
			clone.localScale = Vector3.one;
			clone.GetComponent<RectTransform>().sizeDelta = icon.rectTransform.sizeDelta;
			clone.GetComponent<RectTransform>().anchoredPosition = data.uiEffectPosition;
			uiEffect = clone.GetComponent<ParticleSystem>();
			uiEffect.Play(true);
		}

		if (item.Type == ShopItemType.GoldBurst)
		{
			EnemyShipManager.Instance.LevelData.OnLevelIncrementEvent += UpdateForGoldShipment;
		}

		CurrencyManager.Instance.Crystals.OnCurrencyChangedEvent += Evaluate;

		Evaluate();
		UpdateVisuals();
	}

	protected override void Evaluate()
	{
		if (item == null) return;

		// A cost of 0 disables the buttons even when the item is usable.
		ActionButton.interactable = item.canBeUsed && item.cost > 0;
		bg.interactable = ActionButton.interactable;
	}

	protected override void UpdateVisuals()
	{
		costTxt.font = LanguageManager.Instance.defaultFont;

		switch (item.Type)
		{
			case ShopItemType.GoldBurst:
				if (item.ForceEnabled)
				{
					costTxt.text = Language.Get("INFO_FREE");
				}
				else
				{
					costTxt.text = "<sprite=0>" + item.cost;
				}
				break;
			case ShopItemType.AbilityRefresh:
			case ShopItemType.EnemyKiller:
			case ShopItemType.AutoTapper:
				if (item.cost > 0)
				{
					costTxt.text = "<sprite=0>" + item.cost;
				}
				else
				{
					costTxt.text = "<size=20>" + Language.Get("SHOP_ABILITY_MSG");
				}
				break;
			default:
				costTxt.text = "<b><sprite=0> " + item.cost + "</b>";
				break;
		}

		// Clears the pending-update flag so the next OnEnable does not redraw a second time.
		_updated = false;
	}

	public void ForceUpdate()
	{
		UpdateVisuals();
	}

	public virtual void ActionButtonTrigger()
	{
		switch (item.Type)
		{
			case ShopItemType.SKU1:
			case ShopItemType.SKU2:
			case ShopItemType.SKU3:
			case ShopItemType.SKU4:
			case ShopItemType.SKU5:
			case ShopItemType.SKU6:
				BuyItem(true);
				break;
			default:
				// The handler is subscribed just before the popup opens, and BuyItem removes it on
				// either answer, so each popup answer reaches this box once.
				ShopPopup.OnPurchaseClicked += BuyItem;
				ShopManager.Instance.shopWindow.popup.Show(item, icon.sprite, costTxt.text, costTxt.font);				
				break;
		}
	}

	public void BuyItem(bool result)
	{
		ShopPopup.OnPurchaseClicked -= BuyItem;
		// A declined popup only removes the handler.
		if (!result) return;

		ShopManager.Instance.shopWindow.Hide();

		if (OnShipItemUsedEvent != null)
			OnShipItemUsedEvent();

		// ForceEnabled is passed to UseItem and then cleared, so a free gold shipment set by
		// SetFreeGoldShipment covers a single use.
		item.UseItem(false, item.ForceEnabled);
		item.ForceEnabled = false;
		Evaluate();
		UpdateVisuals();
		AudioManager.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
	}
}
