using System;

/// <summary>
/// A levelled boost bought with crystals; every level bought adds costPerLevel to its price.
/// </summary>
[Serializable]
public class ShopBoostItem : ShopItem
{
	public int level;

	private int _baseCost;

	private int _costPerLevel;

	public override void SetData(ShopItemData data)
	{
		base.SetData(data);
		this._baseCost = this._cost;
		this._costPerLevel = ((ShopBoostItemData)data).costPerLevel;
	}

	/// <summary>
	/// Each level adds 1 to the bonus of the variable the boost stands for, whether bought or loaded.
	/// </summary>
	public void SetLevel(int newLevel)
	{
		this.Variable.bonus += newLevel - this.level;
		this.level = newLevel;
		this.SetCost(this._baseCost + this._costPerLevel * newLevel);
	}

	private ModifiableStat Variable
	{
		get
		{
			switch (this.Type)
			{
			case ShopItemType.DamageBoost:
				return Singleton<GameManager>.Instance.Variables.PremiumDamageMultiplier;
			case ShopItemType.GoldBoost:
				return Singleton<GameManager>.Instance.Variables.PremiumGoldMultiplier;
			default:
				return Singleton<GameManager>.Instance.Variables.PremiumCreditPayoutMultiplier;
			}
		}
	}

	public override void UseItem(bool isDiscounted = false, bool isFree = false)
	{
		this.ForceEnabled = false;
		if (this.Purchase(isDiscounted, isFree))
		{
			this.SetLevel(this.level + 1);
			// Purchase saved before the level rose, so the new level is saved here.
			Singleton<SaveManager>.Instance.SaveData(true);
			Singleton<UIManager>.Instance.feedbackHandler.ShowBoosterFeedback(this.Type);
		}
	}
}
