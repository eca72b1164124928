using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using Xunit;

public class IdleTests
{
    // The app sent to the background and brought back after that many seconds.
    private static void AwayFor(float seconds)
    {
        Host.Pause(true);
        Host.Step(seconds);
        Host.Pause(false);
        Host.Run(0.5f);
    }

    private static string Text(object owner, string field) => GameBoot.Get<TextMeshProUGUI>(owner, field).text;

    private static void TapOn(QTE qte)
    {
        Host.Tap(Camera.main.WorldToScreenPoint(qte.transform.position));
        Host.Run(1f);
    }

    [Fact]
    public void OfflineGoldOnStartIsCappedByTheIdleHoursAndDoubledAfterTheVideo()
    {
        GameBoot.StartReturning(31, g => g.GameSave.LastSaveTime = DateTime.UtcNow.AddHours(-3).ToString());
        CurrencyManager cm = CurrencyManager.Instance;
        IdleGoldWindow window = UIManager.Instance.idleGoldWindow;
        // Enemy gold x IdleGoldModifier 0.1 x the 2 idle hours of the cap, not the 3 hours away.
        double offered = EnemyShipManager.Instance.GetEnemyShipGoldValue() * 0.1 * 7200;
        Assert.True(window.isOnScreen);
        Assert.Equal(offered, (double)cm.UncollectedOfflineGold, 3);
        Assert.Equal("02:00 hrs", Text(window, "timeTxt"));

        double gold = cm.Gold.Hidden;
        window.DoubleTrigger();
        Host.Run(1f);
        Assert.Equal((offered * 2).DoubleToFormattedString(), Text(window, "rewardTxt"));
        window.CollectTrigger();
        Host.Run(2f);
        Assert.Equal(gold + offered * 2, (double)cm.Gold.Hidden, 3);
        Assert.Equal(0, (double)cm.UncollectedOfflineGold);
        Assert.True(SaveManager.Instance.WorkingGameData.GameSave.gotIdleGold);
    }

    // The game quit after its time ran ahead of the real time, and started again an hour later,
    // its save moved from a device with the Thai calendar to one with day-first dates.
    [Fact]
    public void OfflineGoldOnTheNextStartCountsTheTimeAwayOnTheServersClock()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            GameBoot.StartReturning(31);
            Host.Run(900f, 0.5f);
            SaveManager.Instance.SaveData();
            GameBoot.Restart(0f);
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            Host.Away(3600f);
            Host.Run(20f);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.True(UIManager.Instance.idleGoldWindow.isOnScreen);
        Assert.Equal("01:00 hrs", Text(UIManager.Instance.idleGoldWindow, "timeTxt"));
    }

    [Fact]
    public void OfflineGoldOnResumeNeedsTheSecondFleetQuestAndOverTwoMinutesAway()
    {
        GameBoot.Start();
        AwayFor(600f);
        Assert.Equal(0, (double)CurrencyManager.Instance.UncollectedOfflineGold);

        GameBoot.StartReturning(11);
        CurrencyManager cm = CurrencyManager.Instance;
        IdleGoldWindow window = UIManager.Instance.idleGoldWindow;
        AwayFor(110f);
        Assert.False(window.isOnScreen);
        Assert.Equal(0, (double)cm.UncollectedOfflineGold);

        AwayFor(600f);
        Assert.True(window.isOnScreen);
        double offered = EnemyShipManager.Instance.GetEnemyShipGoldValue() * 0.1 * 600;
        Assert.Equal(offered, (double)cm.UncollectedOfflineGold, offered * 0.001);
        window.CollectTrigger();
        Host.Run(2f);
        Assert.Equal(Math.Round(offered), (double)cm.Gold.Hidden);
    }

    [Fact]
    public void QTEPastDistanceTenPaysTapGoldThenTheAdGoldAfterTheVideo()
    {
        GameBoot.StartReturning(11);
        Currency gold = CurrencyManager.Instance.Gold;
        double enemyGold = EnemyShipManager.Instance.GetEnemyShipGoldValue();
        Host.Run(61f, 0.1f);
        TapOn(Assert.Single(QTEManager.Instance.ActiveQTES));
        Assert.Equal(Math.Round(enemyGold), (double)gold.Hidden);

        // Under distance 15 the gold offer is the only ad QTE: 10 x enemy gold after the video.
        AdQTEPopup popup = UnityEngine.Object.FindObjectOfType<AdQTEPopup>();
        Assert.Equal("Gold", Text(popup, "titleTxt"));
        popup.CollectTrigger();
        Host.Run(1f);
        Assert.Equal(Math.Round(Math.Round(enemyGold) + 10 * enemyGold), (double)gold.Hidden);
        Assert.False(popup.gameObject.activeInHierarchy);
    }

    [Fact]
    public void QTESpawningHoldsAtThreeAndGoesOnAfterAMissedRoll()
    {
        GameBoot.StartReturning(11);
        QTEManager qm = QTEManager.Instance;
        GameManager.Instance.Variables.QTESpawnRate.SetBase(0f);
        // Three flying when the first roll is due (60 s after the ship came in): no fourth.
        Host.Run(40f, 0.1f);
        for (int i = 0; i < 3; i++)
        {
            qm.CreateAdQTE(AdQTEType.GoldOffer);
        }
        Host.Run(21f, 0.1f);
        Assert.Equal(3, qm.ActiveQTES.Count);
        // They fly off; the roll 60 s later misses, and the one after it spawns.
        Host.Run(70f, 0.1f);
        Assert.Empty(qm.ActiveQTES);
        GameManager.Instance.Variables.QTESpawnRate.SetBase(1f);
        Host.Run(60f, 0.1f);
        Assert.Single(qm.ActiveQTES);
    }

    [Fact]
    public void PremiumQTEChargesItsDiscountedCostWhenAffordableAndHoldsItsCooldown()
    {
        GameBoot.StartReturning(31);
        CurrencyManager cm = CurrencyManager.Instance;
        QTEManager qm = QTEManager.Instance;
        qm.Config.QTEPremiumChance = 1f;
        Host.Run(61f, 0.1f);
        TapOn(Assert.Single(qm.ActiveQTES));
        // Under distance 40 the gold shipment is the only premium QTE: its 50 crystals at half price.
        PremiumQTEPopup popup = UnityEngine.Object.FindObjectOfType<PremiumQTEPopup>();
        Assert.Equal("<sprite=0>25", Text(popup, "costTxt"));
        double gold = cm.Gold.Hidden;
        popup.CollectTrigger();
        Assert.Equal(gold, (double)cm.Gold.Hidden);
        Assert.True(popup.gameObject.activeInHierarchy);

        CrystalSpawner.Instance.Explode(100);
        Host.Run(2f);
        popup.CollectTrigger();
        Host.Run(2f);
        Assert.Equal(75, (double)cm.Crystals.Hidden);
        Assert.Equal(Math.Round(gold + ShopManager.Instance.GoldenShipmentGoldAmount), (double)cm.Gold.Hidden);

        // The next roll asks for a premium QTE again, but its 600 s cooldown sends an ad QTE.
        Host.Run(60f, 0.1f);
        Assert.False(GameBoot.Get<bool>(Assert.Single(qm.ActiveQTES), "_isPremium"));
    }

    [Fact]
    public void RewardedVideoPaysItsCallbackAndInterstitialsKeepTheirSpacing()
    {
        GameBoot.StartReturning(11);
        int paid = 0;
        AdsManager.Instance.ShowRewardedAd(() => paid++, "test");
        Host.Run(0.5f);
        Assert.Equal(1, paid);
        // The close that follows the reward leaves the tint's success message.
        Assert.Equal(GameBoot.Get<string>(UIManager.Instance.AdTintPanel, "successStr"), GameBoot.Get<TextMeshProUGUI>(UIManager.Instance.AdTintPanel, "msgTxt").text);
        Assert.False(GameManager.Instance.IsPaused);
        Assert.Equal(1, AchievementManager.Instance.RepeatableAchievement.Progress);

        GameSaveData save = SaveManager.Instance.WorkingGameData.GameSave;
        MenuWindow menu = UIManager.Instance.menuWindow;
        string[] shown = new string[3];
        for (int i = 0; i < 3; i++)
        {
            menu.Show();
            Host.Run(1f);
            menu.Hide();
            Host.Run(1f);
            shown[i] = save.LastInterstetial;
            Host.Run(350f, 0.5f);
        }
        Assert.NotEqual(DateTime.MinValue.ToString(), shown[0]);
        Assert.Equal(shown[0], shown[1]);
        Assert.NotEqual(shown[1], shown[2]);
    }
}
