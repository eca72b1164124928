using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app store. Each pack is bought through Unity IAP; only a purchase the store completes
/// pays its crystal reward, and the HyperDrone also removes ads and brings the drone.
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager>, IStoreListener
{
    public IAPConfig Config;
    public List<IAP> IAPList = new List<IAP>();

    private IStoreController storeController;
    private IExtensionProvider storeExtensions;

    /// <summary>
    /// Builds the list from the config, so it must run after the remote payouts are applied.
    /// </summary>
    public void Init()
    {
        IAPList.Clear();
        foreach (IAPData data in Config.IAP)
        {
            IAPList.Add(new IAP
            {
                Name = data.Name,
                Description = data.Description,
                Type = data.Type,
                ProductID = data.ProductID,
                productType = data.productType,
                Reward = data.Reward
            });
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < IAPList.Count; i++)
        {
            builder.AddProduct(IAPList[i].ProductID, IAPList[i].productType);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    #region Buttons

    public void BuyShard() { Buy(IAPType.Shard); }
    public void BuySet() { Buy(IAPType.Set); }
    public void BuyBundle() { Buy(IAPType.Bundle); }
    public void BuyPile() { Buy(IAPType.Pile); }
    public void BuyCache() { Buy(IAPType.Cache); }
    public void BuyTrove() { Buy(IAPType.Trove); }
    public void BuyDrone() { Buy(IAPType.Drone); }

    /// <summary>
    /// The store delivers the products the account already owns to ProcessPurchase again.
    /// </summary>
    public void RestorePurchases()
    {
        if (storeExtensions == null)
        {
            Debug.Log("Store not ready to restore");
            return;
        }
        storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result => Debug.Log("Restore finished: " + result));
    }

    private void Buy(IAPType type)
    {
        IAP iap = IAPList.Find(item => item.Type == type);
        if (storeController == null || iap == null)
        {
            Debug.Log("Store not ready for " + type);
            return;
        }
        // The processing screen pauses the game until the store answers.
        Singleton<UIManager>.Instance.AdTintPanel.Show();
        storeController.InitiatePurchase(iap.ProductID);
    }

    #endregion

    #region Store callbacks

    /// <summary>
    /// Each crystal pack shows the store's localised price; the packs Shard to Trove are SKU1 to
    /// SKU6 in order.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensions = extensions;
        foreach (IAP iap in IAPList)
        {
            iap.Cost = controller.products.WithID(iap.ProductID).metadata.localizedPriceString;
            if (iap.Type >= IAPType.Shard && iap.Type <= IAPType.Trove)
            {
                ((ShopSKUItem)Singleton<ShopManager>.Instance.GetItem(ShopItemType.SKU1 + (int)iap.Type)).SetCost(iap.Cost);
            }
        }
        Singleton<ShopManager>.Instance.ResetParams();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialisation failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        IAP iap = IAPList.Find(item => item.ProductID == args.purchasedProduct.definition.id);
        if (iap != null)
        {
            if (iap.Type == IAPType.Drone || iap.Type == IAPType.NoAds)
            {
                Singleton<ShopManager>.Instance.RemoveAds();
            }
            if (iap.Type == IAPType.Drone)
            {
                // The drone is the offer's prize: claiming it spawns the drone and takes the offer down.
                FindObjectOfType<OfferHandler>().ClaimOffer();
            }
            StartCoroutine(ShowCreditVFX(iap.Reward));
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
        StartCoroutine(HideProcesssing());
    }

    #endregion

    /// <summary>
    /// Closes the processing screen as a success and pays the crystals.
    /// </summary>
    public IEnumerator ShowCreditVFX(int reward)
    {
        Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
        Singleton<CrystalSpawner>.Instance.ExplodeWithParticle(reward, 2);
        yield break;
    }

    /// <summary>
    /// Closes the processing screen as a failure; nothing is paid.
    /// </summary>
    public IEnumerator HideProcesssing()
    {
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        yield break;
    }
}
