/*
 * Redeems a voucher code entered by the player. RedeemVoucher shows a tint panel and stops with an
 * error when there is no network. If the code equals LoginHandler's non-empty VoucherPassword, it
 * turns on the debug panel trigger instead; otherwise it sends the code to PlayFab RedeemCoupon.
 * Each granted item goes to GiveGems, which spawns crystals and consumes the item on PlayFab.
 * Every outcome hides the tint panel, passing true on the success and debug paths and false on
 * failure.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class VoucherValidationHandler : Singleton<VoucherValidationHandler>
{
    ///<summary>
    ///Called when player enter voucher and presses validates
    ///</summary>
    public void RedeemVoucher(string voucherCode)
    {
        Singleton<UIManager>.Instance.AdTintPanel.Show();

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Redeem_Window:Attempted");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.UpdateVoucherError(Language.Get("POPUP_INTERNET_TITLE"));
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Redeem_Window:Failed");
            return;
        }

        // The null and empty checks keep an unset password from matching an empty code.
        if (Singleton<LoginHandler>.Instance.VoucherPassword != null && Singleton<LoginHandler>.Instance.VoucherPassword != string.Empty && Singleton<LoginHandler>.Instance.VoucherPassword == voucherCode)
        {
            Singleton<UIManager>.Instance.DebugPanelTrigger.enabled = true;
            Singleton<UIManager>.Instance.DebugPanelTrigger.interactable = true;
            Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Redeem_Window:Enabled_Debug");
            return;
        }

        try
        {
            RedeemCouponRequest request = new RedeemCouponRequest();
            request.CouponCode = voucherCode;
            // The callbacks run after the request completes, so the surrounding catch only sees
            // exceptions thrown while building or sending the request.
            PlayFabClientAPI.RedeemCoupon(request, (result) =>
            {
                if (result.GrantedItems.Count > 0)
                {
                    foreach (ItemInstance _item in result.GrantedItems)
                    {
                        GiveGems(_item);
                    }
                }
                Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Redeem_Window:Successful");
            }, (error) => {
                Debug.Log("Error while redeeming voucher: " + error.Error);
                // Only already-redeemed and unknown codes get a specific message; any other error
                // still hides the panel and raises the failure event without updating the error
                // text.
                if (error.Error == PlayFabErrorCode.CouponAlreadyRedeemed)
                {
                    Singleton<PopUpManager>.Instance.UpdateVoucherError(Language.Get("VOUCHER_MSG_2"));
                }
                else if (error.Error == PlayFabErrorCode.CouponCodeNotFound)
                {
                    Singleton<PopUpManager>.Instance.UpdateVoucherError(Language.Get("VOUCHER_MSG_1"));
                }
                Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Redeem_Window:Failed");

            });
        }
        catch (System.Exception x)
        {
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
            Debug.Log("Exception handled during voucher redemption " + x.Message);
        }
    }


    private void GiveGems(ItemInstance couponItem)
    {
        //send the gems via an IAP, to reveal that gems were gained
        IAP iap = Singleton<PurchaseManager>.Instance.IAPList.Find(item => item.ProductID == couponItem.ItemId);
        // Coupon items are matched to an in-app purchase by item ID so its reward amount can be
        // reused, truncated to int; unmatched items grant 100.
        int amount = 0;
        if (iap != null)
        {
            amount = (int) iap.Reward;
        } else
        {
            amount = 100;
        }
        // Crystals are spawned before the consume request, and a failed consume is only logged, so
        // the reward stands either way.
        Singleton<CrystalSpawner>.Instance.ExplodeWithParticle(amount,2);
        ConsumeItemRequest request = new ConsumeItemRequest() { ConsumeCount = 1, ItemInstanceId = couponItem.ItemInstanceId };
        PlayFabClientAPI.ConsumeItem(request, (result) =>
        {
            Debug.Log("Coupon consumed");
        }, (error) =>
        {
            Debug.Log("Error while consuming coupon: " + error.Error);
        });
    }
}
