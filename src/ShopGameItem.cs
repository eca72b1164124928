/*
 * Handles consumable shop items bought with crystals. For the four consumable types, UseItem
 * charges through Purchase. On success it shows the payload panel, hides the bottom panel and
 * blocks reuse. TriggerEffect runs the matching effect and raises an analytics event naming the
 * type.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopGameItem : ShopItem
{
    public override void UseItem(bool isDiscounted = false, bool isFree = false)
    {
        // ForceEnabled is cleared on every call, even when the type isn't handled or the purchase
        // fails.
        ForceEnabled = false;
        switch (Type)
        {
            case ShopItemType.GoldBurst:
            case ShopItemType.AbilityRefresh:
            case ShopItemType.EnemyKiller:
            case ShopItemType.AutoTapper:
                if (Purchase(isDiscounted, isFree))
                {
                    Singleton<UIManager>.Instance.feedbackHandler.payloadPanel.ShowPayloadUI(this);
                    Singleton<UIManager>.Instance.bottomPanel.Hide();

                    // Records when the item was used and marks it unusable; only a successful
                    // purchase reaches this.
                    lastUseTime = Time.time;
                    canBeUsed = false;
                }
                break;
            default:
                break;
        }
    }

    public override void TriggerEffect()
    {
        switch (Type)
        {
            case ShopItemType.GoldBurst:
                Singleton<ShopManager>.Instance.coinShowerVFX.ExplodeFromCenter(Singleton<ShopManager>.Instance.GoldenShipmentGoldAmount, 25);
                Singleton<UIManager>.Instance.feedbackHandler.ShowFeedback(FeedbackType.GoldReward, Singleton<ShopManager>.Instance.GoldenShipmentGoldAmount.DoubleToFormattedString());
                break;
            case ShopItemType.AbilityRefresh:
                Singleton<AbilityManager>.Instance.RefreshAll();
                Singleton<SaveManager>.Instance.SaveData(true);
                break;
            case ShopItemType.EnemyKiller:
                Singleton<ShopManager>.Instance.OneShotVFX.Activate();
                break;
            case ShopItemType.AutoTapper:
                Singleton<AbilityManager>.Instance.AutoTapperAbility.UseAbility();
                break;
        }
        // The analytics event fires for every type, including types the switch ignores.
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent($"CrystalSpendEvent:Consumable:{Type}");
    }
}
