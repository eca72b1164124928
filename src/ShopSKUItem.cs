/*
 * Shop entries whose use calls a PurchaseManager buy or restore method chosen by the item type.
 * Their price is held as a string instead of the base class's int.
 */
using System;

[Serializable]
public class ShopSKUItem : ShopItem
{
    protected string _costString;
    public string costString { get { return _costString; } }

    /// <summary>
    /// Unlike the base int SetCost, this overload takes a string and refreshes the bound ShopBox at
    /// once, so UIComponent must be set first.
    /// </summary>
    public void SetCost(string newCost)
    {
        _costString = newCost;
        this.UIComponent.ForceUpdate();
    }

    public override void UseItem(bool isDiscounted = false, bool isFree = false)
    {
        ForceEnabled = false;
        // No crystal Purchase is made here; any charge is left to the purchase manager.
        TriggerEffect();
    }

    public override void TriggerEffect()
    {
        switch (Type)
        {
            case ShopItemType.SKU1:
                Singleton<PurchaseManager>.Instance.BuyShard();
                break;
            case ShopItemType.SKU2:
                Singleton<PurchaseManager>.Instance.BuySet();
                break;
            case ShopItemType.SKU3:
                Singleton<PurchaseManager>.Instance.BuyBundle();
                break;
            case ShopItemType.SKU4:
                Singleton<PurchaseManager>.Instance.BuyPile();
                break;
            case ShopItemType.SKU5:
                Singleton<PurchaseManager>.Instance.BuyCache();
                break;
            case ShopItemType.SKU6:
                Singleton<PurchaseManager>.Instance.BuyTrove();
                break;
            case ShopItemType.RestorePurchases:
                Singleton<PurchaseManager>.Instance.RestorePurchases();
                break;
            case ShopItemType.HyperDrone:
                Singleton<PurchaseManager>.Instance.BuyDrone();
                break;
            default:
                break;
        }

        // The base TriggerEffect is empty, so this call adds nothing.
        base.TriggerEffect();
    }
}
