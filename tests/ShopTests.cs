// The shop, the free gift, in-app purchases, the drone offer and vouchers (jobs 16-19 and 23), run on the booted game.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// These shorthands are expression-bodied, so each read looks the singleton up again and still
    /// reaches the live instance after GameBoot.Restart rebuilds the game.
    /// </summary>
    static ShopManager Shop => ShopManager.Instance;
    static Currency Crystals => CurrencyManager.Instance.Crystals;
    static Currency Gold => CurrencyManager.Instance.Gold;

    // A first run in play, with crystals paid in the way a pack pays them.
    static void Play(double crystals = 0)
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        // Explode is given the crystal amount and 0 as its second argument; with the default of 0
        // the run starts with no crystals at all.
        CrystalSpawner.Instance.Explode(crystals, 0);
    }

    // The item's shop box pressed, then the popup's purchase button.
    static void Buy(ShopItemType type)
    {
        Shop.GetItem(type).UIComponent.ActionButtonTrigger();
        // The half-second lets the item's popup open before its purchase button is pressed.
        Host.Run(0.5f);
        Shop.shopWindow.popup.PurchaseTrigger();
        // The second half-second lets the purchase settle, so callers can assert on the charge at
        // once.
        Host.Run(0.5f);
    }

    [Fact]
    public void GoldShipmentChargesItsCrystalsAndPaysEnemyGoldTimesTheMultiplier()
    {
        Play(120);
        ShopBox box = Shop.GetItem(ShopItemType.GoldBurst).UIComponent;
        Buy(ShopItemType.GoldBurst);
        // 120 − 70 means the gold shipment costs 50 crystals; Visual is read only after the
        // Host.Run steps inside Buy.
        Assert.Equal(70, (double)Crystals.Visual);
        // The box stays locked while the shipment is under way and opens again once it has paid
        // out, here within 4 seconds.
        Assert.False(box.ActionButton.interactable);
        Host.Run(4f);
        Assert.Equal(EnemyShipManager.Instance.GetEnemyShipGoldValue() * 50, (double)Gold.Visual);
        Assert.True(box.ActionButton.interactable);
    }

    [Fact]
    public void ShortOfCrystalsNothingIsChargedAndTheTutorialShipmentIsFree()
    {
        Play(60);
        Buy(ShopItemType.EnemyKiller);
        // With 60 crystals the enemy killer can't be afforded, so the no-crystals popup opens
        // instead of a charge.
        Assert.True(PopUpManager.Instance.noCrystalsPopup.gameObject.activeSelf);
        Assert.Equal(60, (double)Crystals.Hidden);

        // The free flag covers a single purchase: the next gold shipment is free, and the one
        // after it charges 50 again, taking 60 to 10.
        Shop.ShopItems[0].UIComponent.SetFreeGoldShipment();
        Buy(ShopItemType.GoldBurst);
        Host.Run(3f);
        Assert.Equal(60, (double)Crystals.Hidden);
        Assert.Equal(EnemyShipManager.Instance.GetEnemyShipGoldValue() * 50, (double)Gold.Hidden);
        Buy(ShopItemType.GoldBurst);
        Assert.Equal(10, (double)Crystals.Hidden);
    }

    [Fact]
    public void RefreshKillerAndTapperChargeTheirCrystalsAndTakeEffect()
    {
        Play(300);
        AbilityBase laser = AbilityManager.Instance.Abilities[0];
        // With no ability in cooldown the refresh costs nothing.
        Assert.Equal(0, Shop.CooldownResetCost);
        laser.Unlock();
        laser.SetIntoCooldown();
        laser.ForceCooldownTime(250);
        // The refresh cost follows the cooldown left: 250 s prices it at 5 crystals and 400 s at
        // 7.
        Assert.Equal(5, Shop.CooldownResetCost);
        laser.ForceCooldownTime(400);
        Assert.Equal(7, Shop.CooldownResetCost);
        Host.Run(0.1f);
        Buy(ShopItemType.AbilityRefresh);
        Host.Run(1.5f);
        // 300 − 7 = 293, so the refresh charged the cost for 400 s and emptied the laser's
        // cooldown.
        Assert.Equal(293, (double)Crystals.Hidden);
        Assert.Equal(0f, (float)laser.CurrentCooldownTime);

        Buy(ShopItemType.EnemyKiller);
        Host.Run(4.5f);
        // The enemy killer moves the run on to level 2 within the 4.5 s wait.
        Assert.Equal(2, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        Buy(ShopItemType.AutoTapper);
        Host.Run(1.5f);
        // 293 − 93 = 200 crystals for the enemy killer and the auto tapper together.
        Assert.Equal(93, (double)Crystals.Hidden);
        Assert.True(AutoTapper.isActive);
    }

    // A boost level adds 1 to its variable: the first Damage Boost doubles the tap damage; levels and bonus load back.
    [Fact]
    public void BoostLevelsUpForItsCostAndKeepsItsLevel()
    {
        Play(300);
        double damage = GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage();
        Buy(ShopItemType.DamageBoost);
        Assert.Equal(2 * damage, GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage(), 6);
        Buy(ShopItemType.DamageBoost);
        // Two levels took 250 of the 300 crystals, and the third is priced at 200.
        Assert.Equal(50, (double)Crystals.Hidden);
        Assert.Equal(200, Shop.GetItem(ShopItemType.DamageBoost).cost);
        // No SaveData call comes before this restart, so the level and the multiplier must survive
        // it without one.
        GameBoot.Restart();
        Assert.Equal(2, ((ShopBoostItem)Shop.GetItem(ShopItemType.DamageBoost)).level);
        // Two levels on top of the base 1 give 3.
        Assert.Equal(3f, GameManager.Instance.Variables.PremiumDamageMultiplier.Value);
    }

    [Fact]
    public void FreeGiftPaysTheNextGiftOnceTheIntervalHasPassed()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        Button claim = GameBoot.Get<Button>(Shop.shopWindow, "claimGiftBtn");
        // The listener is added here, so the button's submit reaches ClaimFreeGift through its
        // onClick.
        claim.onClick.AddListener(Shop.ClaimFreeGift);
        Shop.shopWindow.Show();
        Host.Run(1f);
        claim.OnSubmit(null);
        Host.Run(1f);
        Assert.Equal(EnemyShipManager.Instance.GetEnemyShipGoldValue() * 10, (double)Gold.Hidden);
        // The button stays disabled until the interval runs out, and the countdown text starts
        // just under ten minutes.
        Assert.False(claim.interactable);
        Assert.StartsWith("00:09:5", GameBoot.Get<TextMeshProUGUI>(Shop.shopWindow, "claimGiftTxt").text);
        // The free-gift notification is scheduled for when the next gift falls due, between 590
        // and 600 seconds away.
        Assert.InRange(UTNotifications.Manager.Instance.Scheduled.Single(n => n.Id == (int)CustomNotificationTypes.FreeGift).TriggerInSeconds, 590, 600);
        // A claim made before the interval has passed pays nothing and leaves the index at 1.
        claim.OnSubmit(null);
        Assert.Equal(1, SaveManager.Instance.WorkingGameData.GameSave.giftIndex);

        // The crystals, the Data and, the cycle wrapping round, the gold again.
        for (int gift = 1; gift <= 3; gift++)
        {
            Host.Run(600f, 0.5f);
            claim.OnSubmit(null);
        }
        Host.Run(2f);
        Assert.Equal(10, (double)Crystals.Visual);
        Assert.Equal(10, (double)CurrencyManager.Instance.Data.Visual);
        Assert.Equal(EnemyShipManager.Instance.GetEnemyShipGoldValue() * 20, (double)Gold.Hidden);
        // The claim's own save comes with the payment, before the index moves; the autosave (held while the
        // first run's tutorial pauses the game) writes the rest.
        SaveManager.Instance.SaveData();
        GameBoot.Restart();
        Assert.Equal(1, SaveManager.Instance.WorkingGameData.GameSave.giftIndex);
        // After the restart the countdown is rebuilt from saved data, so it is neither spent nor
        // longer than the ten-minute interval.
        Assert.InRange(Shop.nextFreeGiftIn.TotalSeconds, 1, 600);
    }

    [Fact]
    public void CrystalPackIsCreditedOnlyOnceTheStoreHasBeenPaid()
    {
        Play();
        ShopBox shard = Shop.GetItem(ShopItemType.SKU1).UIComponent;
        // These labels are read from the item's box and from the no-crystals popup's largest pack
        // bar.
        Assert.Equal("100 crystals", GameBoot.Get<TextMeshProUGUI>(shard, "descriptionTxt").text);
        Assert.Equal("<b>$0.99</b>", GameBoot.Get<TextMeshProUGUI>(shard, "costTxt").text);
        Assert.Equal("5000 crystals", GameBoot.Get<TextMeshProUGUI>(PopUpManager.Instance.noCrystalsPopup.MaxSKUBar, "descriptionTxt").text);
        ProcessingScreen processing = UIManager.Instance.AdTintPanel;
        shard.ActionButtonTrigger();
        // Pressing the pack only shows the processing panel; it closes again within 2 s, and no
        // crystals are paid for the press alone.
        Assert.True(processing.gameObject.activeSelf);
        Host.Run(2f);
        Assert.False(processing.gameObject.activeSelf);
        Assert.Equal(0, (double)Crystals.Hidden);

        // The credit arrives only when the store reports the crystals_shard product as paid.
        StandardPurchasingModule.SimulateSuccessfulPurchase("crystals_shard");
        Host.Run(2f);
        Assert.Equal(100, (double)Crystals.Visual);
    }

    [Fact]
    public void DroneOfferShowsPastItsDistanceAndOnlyAPaidPurchaseClaimsIt()
    {
        Play();
        OfferHandler offer = (OfferHandler)Host.Find(typeof(OfferHandler));
        GameObject button = GameBoot.Get<OfferButton>(offer, "offerBtn").gameObject;
        Drone drone = FleetManager.Instance.drones[0];
        EnemyShipManager.Instance.LevelData.SetLevel(49);
        // The offer button stays hidden at level 49 and appears at level 50, with close to 24
        // hours left on the offer.
        Assert.False(button.activeSelf);
        EnemyShipManager.Instance.LevelData.SetLevel(50);
        Assert.True(button.activeSelf);
        Assert.InRange(offer.remainingOfferTime.TotalHours, 23.9, 24);

        offer.ShowOfferPopup();
        Host.Run(1f);
        offer.offerPopup.BuyTrigger();
        Host.Run(2f);
        // The popup's buy button on its own neither spawns the drone nor removes the offer.
        Assert.False(drone.HasSpawned);
        Assert.True(button.activeSelf);

        // Only the store's paid hyper_drone purchase spawns the drone and hides the button.
        StandardPurchasingModule.SimulateSuccessfulPurchase("hyper_drone");
        Host.Run(1f);
        Assert.True(drone.HasSpawned);
        Assert.False(button.activeSelf);
        GameBoot.Restart();
        // The drone purchase also sets adsRemoved, and both the drone and that flag load back
        // after a restart.
        Assert.True(Shop.adsRemoved);
        Assert.True(FleetManager.Instance.drones[0].HasSpawned);
    }

    [Fact]
    public void VoucherCodePaysItsCouponOnceUnknownCodesShowTheErrorAndOnlyTheTitlePasswordUnlocksDebug()
    {
        Play();
        Button debug = UIManager.Instance.DebugPanelTrigger;
        PopUpManager.Instance.ShowVoucherPopup();
        Host.Run(1f);
        VoucherPopup popup = GameBoot.Get<VoucherPopup>(PopUpManager.Instance, "voucherPopup");
        // An empty code and an unknown code both show the first message and leave debug disabled.
        foreach (string code in new[] { "", "NOPE" })
        {
            GameBoot.Get<TMP_InputField>(popup, "codeInput").text = code;
            popup.PrimaryButtonTrigger();
            Host.Run(1f);
            Assert.False(debug.enabled);
        }
        Assert.Equal(Language.Get("VOUCHER_MSG_1"), GameBoot.Get<TextMeshProUGUI>(popup, "descriptionTxt").text);

        // The server's coupon grants the crystal shard's product: its 100 crystals, once an account.
        for (int i = 0; i < 2; i++)
        {
            GameBoot.Get<TMP_InputField>(popup, "codeInput").text = "WELCOME100";
            popup.PrimaryButtonTrigger();
            Host.Run(3f);
        }
        Assert.Equal(100, (double)Crystals.Hidden);
        Assert.Equal(Language.Get("VOUCHER_MSG_2"), GameBoot.Get<TextMeshProUGUI>(popup, "descriptionTxt").text);

        LoginHandler.Instance.VoucherPassword = "open";
        GameBoot.Get<TMP_InputField>(popup, "codeInput").text = "open";
        // The password check takes effect at once, with no Host.Run step: it enables the debug
        // trigger and pays no crystals.
        popup.PrimaryButtonTrigger();
        Assert.True(debug.enabled && debug.interactable);
        Assert.Equal(100, (double)Crystals.Hidden);
    }
}
