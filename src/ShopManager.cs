/*
 * Runs the shop: boost levels saved by position, a rotating free gift on a server-time timer, ad
 * removal, and prices derived from game state. Init creates the item lists and Load restores saved
 * state, then starts the free-gift check. CheckFreeGift either lights the shop notification or
 * reschedules itself for when the next gift is due. ClaimFreeGift pays the current gift, advances
 * the gift index, stamps the claim time and rechecks. The gift times depend on TimeManager's
 * ServerTime.
 */
using System;
using System.Collections.Generic;
using BreakInfinity;
using MEC;
using PlayFab.ClientModels;
using UnityEngine;

public class ShopManager : Singleton<ShopManager>
{
    public ShopConfig Config;
    public SuperLaser OneShotVFX;
    public CoinSpawner coinShowerVFX;
    public ShopWindow shopWindow;

    [SerializeField] private Notif shopNotf;
    [Sirenix.OdinInspector.ReadOnly] public List<ShopItem> ShopItems;
    [Sirenix.OdinInspector.ReadOnly] public List<ShopBoostItem> boosts;
    /// <summary>
    /// If the saved string fails to parse, TryParse leaves DateTime.MinValue, so nextFreeGiftIn is
    /// negative and the gift counts as available at once.
    /// </summary>
    private DateTime lastGiftTime;
    private CoroutineHandle freeGiftChecker;
    private bool _adsRemoved;
    public bool adsRemoved => _adsRemoved;

    public double GoldenShipmentGoldAmount =>
        Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * Config.GoldShipmentMultiplier;

    /// <summary>
    /// Negative or zero once the interval has passed since the last claim.
    /// </summary>
    public TimeSpan nextFreeGiftIn => lastGiftTime.AddSeconds(Config.freeGiftIntervalSeconds) - Singleton<TimeManager>.Instance.ServerTime;

    /// <summary>
    /// Sums the remaining cooldown of unlocked abilities, converts it to crystals and clamps it.
    /// Example: 150 s total at 60 s per crystal gives 2.5; with bounds 1 and 10 that stays 2.5 and
    /// rounds up to 3. No cooldown costs 0 before clamping, so the minimum does not apply.
    /// </summary>
    public double CooldownResetCost
    {
        get
        {
            float credits = 0;
            
            float cooldownSum = 0;
            for (int i = 0; i < Singleton<AbilityManager>.Instance.Abilities.Count; i++)
            {
                if (Singleton<AbilityManager>.Instance.Abilities[i].IsUnlocked == true)
                {
                    cooldownSum += (float)Singleton<AbilityManager>.Instance.Abilities[i].CurrentCooldownTime;
                }
            }

            if (cooldownSum <= 0) return 0;

            credits = cooldownSum / Config.CooldownSecondsResetPerCrystal;

            credits = Mathf.Clamp(credits, Config.MinimumCooldownResetCost, Config.MaximumCooldownResetCost);
            
            return Mathf.CeilToInt(credits);
        }
    }

    public void Init()
    {
        ShopItems = new List<ShopItem>();
        boosts = new List<ShopBoostItem>();
        shopWindow.Init();
    }

    public void Load()
    {
        // Must run before CheckFreeGift, which reads lastGiftTime through nextFreeGiftIn.
        DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastFreeGift, out lastGiftTime);
        _adsRemoved = Singleton<SaveManager>.Instance.WorkingGameData.GameSave.adsRemoved;

        for (int i = 0; i < boosts.Count; i++)
        {
            // Saved levels are matched by position and only applied when the saved type at that
            // index equals the boost's type; otherwise the boost keeps its current level.
            if (i < Singleton<SaveManager>.Instance.WorkingGameData.Shop.Count &&
                boosts[i].Type == Singleton<SaveManager>.Instance.WorkingGameData.Shop[i].Type)
            {
                boosts[i].SetLevel(Singleton<SaveManager>.Instance.WorkingGameData.Shop[i].lvl);
            }
        }

        CheckFreeGift();
    }

    public void Save()
    {
        for (int i = 0; i < boosts.Count; i++)
        {
            // Grows the saved list so that index i exists before it is written.
            if (Singleton<SaveManager>.Instance.WorkingGameData.Shop.Count <= i)
            {
                ShopSaveData shopSaveData = new ShopSaveData();
                Singleton<SaveManager>.Instance.WorkingGameData.Shop.Add(shopSaveData);
            }

            Singleton<SaveManager>.Instance.WorkingGameData.Shop[i].Type = boosts[i].Type;
            Singleton<SaveManager>.Instance.WorkingGameData.Shop[i].lvl = boosts[i].level;
        }

        // The "s" sortable format is what Load later reads back with DateTime.TryParse.
        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastFreeGift = lastGiftTime.ToString("s");
    }

    public void ResetParams()
    {
        for (int i = 0; i < ShopItems.Count; i++)
        {
            if (ShopItems[i].UIComponent != null)
            {
                ShopItems[i].UIComponent.SetParams(ShopItems[i]);
                ShopItems[i].UIComponent.ForceUpdate();
            }
        }
    }

    public ShopItem GetItem(ShopItemType type)
    {
        return ShopItems.Find(x => x.Type == type);
    }

    public void RemoveAds()
    {
        _adsRemoved = true;
        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.adsRemoved = true;
        Singleton<SaveManager>.Instance.SaveData(true);
    }
    
    private void CheckFreeGift()
    {
        // Offline, the notification is hidden and no recheck is scheduled.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            shopNotf.Show(Notif.AlretType.None);
            return;
        }

        TimeSpan nextGiftIn = nextFreeGiftIn;
        
        if (nextGiftIn.TotalSeconds <= 0)
        {
            shopNotf.Show(Notif.AlretType.Red);    
        }
        else
        {
            // Calls itself again when the remaining time runs out; the handle is kept in
            // freeGiftChecker.
            freeGiftChecker = Timing.CallDelayed((float) nextGiftIn.TotalSeconds, CheckFreeGift);
            shopNotf.Show(Notif.AlretType.None);
        }
    }
    
    public void ClaimFreeGift()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.ShowNoInternet();
            return;
        }
        
        // Wraps the index to zero once past the last configured gift, so gifts repeat in order.
        if (Singleton<SaveManager>.Instance.WorkingGameData.GameSave.giftIndex >= Config.freeGifts.Count)
        {
            Singleton<SaveManager>.Instance.WorkingGameData.GameSave.giftIndex = 0;
        }

        List<Reward> rewards =
            Config.freeGifts[Singleton<SaveManager>.Instance.WorkingGameData.GameSave.giftIndex].reward;

        for (int i = 0; i < rewards.Count; i++)
        {
            switch (rewards[i].Type)
            {
                case RewardType.Gold:

                    // Gold is scaled by the current enemy ship's gold value; crystal and credit
                    // amounts are paid as configured.
                    double amount = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() *
                                    rewards[i].val;
                    Singleton<CoinSpawner>.Instance.Explode(
                        amount, -1);
                    shopWindow.ClaimGift(rewards[i].Type, amount);
                    break;
                case RewardType.Crystals:
                    Singleton<CrystalSpawner>.Instance.Explode(rewards[i].val, 0);
                    shopWindow.ClaimGift(rewards[i].Type, rewards[i].val);
                    break;
                case RewardType.Credits:
                    Singleton<TechnologyHandler>.Instance.techWindow.dataExplosion.StartCoinsParticle(rewards[i].val);
                    shopWindow.ClaimGift(rewards[i].Type, rewards[i].val);
                    break;
            }
        }

        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.giftIndex++;
        // Set before the notification so nextFreeGiftIn equals the full interval, e.g. 14400 s
        // when the interval is 14400.
        lastGiftTime = Singleton<TimeManager>.Instance.ServerTime;

        Singleton<NotificationHandler>.Instance.SetNotification(CustomNotificationTypes.FreeGift,
            (int)nextFreeGiftIn.TotalSeconds);
        CheckFreeGift();
        shopWindow.CheckFreeGift();
    }
}
