/*
 * Connects the PlayPhone plugin's init and billing events to the game's purchase flow.
 * InitializePlayPhone subscribes handlers and calls Plugin.Init; on success the plugin is asked
 * for product data, whose localized prices are copied onto matching IAP entries and shop SKU
 * items. After a purchase, BillingSuccess records the quantity and requests consumption,
 * ConsumeSuccess shows the credit effect for that quantity, and errors or cancels hide the
 * processing state. Tracking goes up on init and resume and down on pause and quit.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PlayPhone;
using SimpleJSON;
using UnityEngine;

public class PlayPhoneManager : Singleton<PlayPhoneManager>
{
    /// <summary>
    /// Holds one purchase at a time: reset to zero in PurchaseItem, set in BillingSuccess, read in
    /// ConsumeSuccess.
    /// </summary>
    int rewardForCurrentPurchase;
    /// <summary>
    /// Grows with every restore event and is never cleared, so each log lists every purchase
    /// restored so far.
    /// </summary>
    private readonly List<Billing.PurchaseDetails> restoredPurchaseDetails = new List<Billing.PurchaseDetails>();
    /// <summary>
    /// Each call adds another subscription for every handler.
    /// </summary>
    public void InitializePlayPhone()
    {
        Plugin.IncrementTracking();
        Plugin.OnInit += InitSuccess;
        Plugin.OnInitError += InitError;
        Billing.OnSuccess += BillingSuccess;
        Billing.OnError += BillingError;
        Billing.OnCancel += BillingCancel;
        Billing.OnConsumeSuccess += ConsumeSuccess;
        Billing.OnConsumeError += ConsumeError;
        Billing.OnRestore += OnRestore;
        Plugin.Init();
        rewardForCurrentPurchase = 0;
    }

    public void PurchaseItem(string productID)
    {
        Debug.Log("Trying to purchase " + productID);
        rewardForCurrentPurchase = 0;
        UIManager.Instance.AdTintPanel.Show();
        Billing.Purchase(productID);
    }

    public void RestorePurchases()
    {
        Billing.RestorePurchases();
    }

    void OnApplicationQuit()
    {
        Plugin.DecrementTracking();
    }

    void InitSuccess()
    {
        Plugin.ShowIcon();
        Plugin.GetLaunchScreen();
        Debug.Log("Play Phone Init Success");
        // Subscribed on every init success, then product data is requested.
        Plugin.OnInAppProducts += OnInAppProductsRecieved;
        Plugin.GetInAppProductsData();
    }

    void OnInAppProductsRecieved(string obj)
    {
        Debug.Log("In-App Products : " + obj);
        JSONNode items = JSON.Parse(obj);
        foreach (var item in items.Children)
        {
            var iap = PurchaseManager.Instance.IAPList.Find(entry => entry.ProductID == item["item_id"].Value.ToString());
            if (iap == null)
            {
                Debug.LogError(item["item_id"].ToString() + "Corresponding IAP not found!");
                // This return stops processing the remaining items and skips
                // ShopManager.ResetParams.
                return;
            }

            iap.Cost = item["localized_price"].Value.ToString();
            // For an IAP type outside the switch, this new unattached item receives the cost. A
            // failed Find in a case yields null, which the check below skips.
            ShopSKUItem iapItem = new ShopSKUItem();
            switch (iap.Type)
            {
                case IAPType.Shard:
                    iapItem = (ShopSKUItem) ShopManager.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU1);
                    break;
                case IAPType.Set:
                    iapItem = (ShopSKUItem) ShopManager.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU2);
                    break;
                case IAPType.Bundle:
                    iapItem = (ShopSKUItem) ShopManager.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU3);
                    break;
                case IAPType.Pile:
                    iapItem = (ShopSKUItem) ShopManager.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU4);
                    break;
                case IAPType.Cache:
                    iapItem = (ShopSKUItem) ShopManager.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU5);
                    break;
                case IAPType.Trove:
                    iapItem = (ShopSKUItem) ShopManager.Instance.ShopItems.Find(shopItem => shopItem.Type == ShopItemType.SKU6);
                    break;
            }

            if (iapItem != null)
            {
                iapItem.SetCost(iap.Cost);
            }
        }
        ShopManager.Instance.ResetParams();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) Plugin.DecrementTracking(); else Plugin.IncrementTracking();
    }

    void InitError(string error)
    {
        Debug.Log("Play Phone Init Error : " + error);
    }

    void BillingSuccess(Billing.PurchaseDetails details)
    {
        Debug.Log("Purchased: " + details.Name);
        // Consumption is requested before the quantity is stored; ConsumeSuccess later reads the
        // stored value.
        Billing.Consume(details.OrderId);
        rewardForCurrentPurchase = details.Quantity;
    }

    void BillingError(string error)
    {
        Debug.Log("Play Phone Billing Error : " + error);
        StartCoroutine(PurchaseManager.Instance.HideProcesssing());
    }

    void BillingCancel()
    {
        Debug.Log("Play Phone Billing Cancelled");
        StartCoroutine(PurchaseManager.Instance.HideProcesssing());
    }

    void ConsumeSuccess(string orderId)
    {
        Debug.Log("Consumed: " + orderId);
        StartCoroutine(PurchaseManager.Instance.ShowCreditVFX(rewardForCurrentPurchase));
    }

    void ConsumeError(string orderId, string error)
    {
        Debug.Log("Error: " + error);
        StartCoroutine(PurchaseManager.Instance.HideProcesssing());
    }

    void OnRestore(Billing.PurchaseDetails purchaseDetails)
    {
        restoredPurchaseDetails.Add(purchaseDetails);

        var details = restoredPurchaseDetails.Select(p => string.Format("{0}(id={1})", p.Name, p.ItemId)).ToArray();
        Debug.Log("Restored: " + string.Join(", ", details));
    }
}
