using System;
using UnityEngine;

/// <summary>
/// Wrapper class to handle the types of purchasable items in the game
/// </summary>
[Serializable]
public class ShopItem
{
    public string itemName;
    public string Description;
    public ShopItemType Type;
    public bool ForceEnabled;
    public float lastUseTime;
    public float reUseDelay;
    /// <summary>
    /// Crystal price; SetData parses it from text, so non-numeric data throws.
    /// </summary>
    protected int _cost;
    public int cost { get { return _cost; } }

    public ShopBox UIComponent;

    public bool canBeUsed = true;

    /// <summary>
    /// Sets the data of this instance from the given shop item data, including its cost
    /// </summary>
    /// <param name="data">The shop item data to copy from</param>
    public virtual void SetData(ShopItemData data)
    {
        itemName = data.ItemName;
        Description = data.Description;
        Type = data.Type;
        reUseDelay = data.reUseDelay;
        _cost = int.Parse(data.Cost);
    }

    public void SetCost(int newCost)
    {
        _cost = newCost;
    }

    public virtual void UseItem(bool isDiscounted = false, bool isFree = false) { }

    public virtual void TriggerEffect() { }

    /// <summary>
    /// Returns true when free; otherwise charges crystals and shows a popup on shortfall.
    /// </summary>
    public bool Purchase(bool isDiscounted, bool isFree)
    {
        if (!isFree)
        {
            var price = _cost;
            if (isDiscounted)
            {
                // Rounds up, so a discount never undercharges. Example: 15 at 0.5 becomes 8.
                price = Mathf.CeilToInt(price * Singleton<QTEManager>.Instance.Config.QTEPremiumDiscount);
            }

            // Checked against the displayed balance; Decrement also rejects amounts under 1.
            if (Singleton<CurrencyManager>.Instance.Crystals.Visual >= price)
            {
                Singleton<CurrencyManager>.Instance.Crystals.Decrement(price);
                return true;
            }
            else
            {
                Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
                return false;
            }
        }
        return true;
    }
}
