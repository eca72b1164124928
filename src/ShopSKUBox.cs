/*
 * Shop tile for real-money packs. It keeps the SKU item and shows its price string in the currency
 * font instead of a crystal cost. It fills the description with the reward of the matching in-app
 * purchase entry. Its buttons are enabled whenever an item is bound. It removes the crystal-change
 * subscription that the base adds, because its Evaluate ignores crystal amounts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;

public class ShopSKUBox : ShopBox
{
	private ShopSKUItem skuItem;

	protected override void UpdateVisuals()
	{
		UpdateDescription();

		costTxt.font = LanguageManager.Instance.currencyFont;
		costTxt.text = "<b>" + skuItem.costString + "</b>";

		_updated = false;
	}

	public void SetParams(ShopSKUItem item, ShopItemData data)
	{
		// Assigned before base.SetParams, because the base calls UpdateVisuals, and this override
		// reads skuItem.
		skuItem = item;

		base.SetParams(item, data);

		CurrencyManager.Instance.Crystals.OnCurrencyChangedEvent -= Evaluate;
	}

	protected override void Evaluate()
	{
		if (item == null) return;

		ActionButton.interactable = true;
		bg.interactable = true;
	}

	private void UpdateDescription()
	{
		// With no purchase list loaded, the description is left blank instead of showing a reward
		// of 0.
		if (skuItem == null || PurchaseManager.Instance.IAPList.Count == 0)
		{
			descriptionTxt.text = string.Empty;
			return;
		}

		int reward = 0;

		switch (skuItem.Type)
		{
			case ShopItemType.SKU1:
				reward = (int)PurchaseManager.Instance.IAPList.Find(iap => iap.Type == IAPType.Shard).Reward;
				break;
			case ShopItemType.SKU2:
				reward = (int)PurchaseManager.Instance.IAPList.Find(iap => iap.Type == IAPType.Set).Reward;
				break;
			case ShopItemType.SKU3:
				reward = (int)PurchaseManager.Instance.IAPList.Find(iap => iap.Type == IAPType.Bundle).Reward;
				break;
			case ShopItemType.SKU4:
				reward = (int)PurchaseManager.Instance.IAPList.Find(iap => iap.Type == IAPType.Pile).Reward;
				break;
			case ShopItemType.SKU5:
				reward = (int)PurchaseManager.Instance.IAPList.Find(iap => iap.Type == IAPType.Cache).Reward;
				break;
			case ShopItemType.SKU6:
				reward = (int)PurchaseManager.Instance.IAPList.Find(iap => iap.Type == IAPType.Trove).Reward;
				break;
		}

		// The "X" placeholder in the localized text becomes the reward, truncated to an int; for
		// example, a reward of 500 turns "Get X" into "Get 500".
		descriptionTxt.text = Language.Get(item.Description).Replace("X", reward.ToString());
	}
}
