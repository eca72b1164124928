using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    private static UIManager UI => Singleton<UIManager>.Instance;

    // Sound, quality, battery and a notification type switched in the settings window are there after a restart.
    [Fact]
    public void SettingsAreAppliedStoredAndBackAfterARestart()
    {
        GameBoot.Start();
        SettingsWindow settings = UI.menuWindow.settingsWindow;
        UI.menuWindow.ShowSettings();
        Host.Run(1f);
        settings.ToggleMusic();
        settings.ToggleSFX();
        settings.SetQuality(1);
        settings.SetBatterySetting();
        settings.ToggleDailyBossNotifications();
        Assert.Equal(0f, AudioController.GetCategory("BGM").Volume);
        Assert.Equal(0f, AudioController.GetCategory("SFX").Volume);
        Assert.Equal(30, Application.targetFrameRate);
        settings.Hide();
        Host.Run(1f);

        GameBoot.Restart();
        Assert.False(Singleton<AudioManager>.Instance.isMusicOn);
        Assert.False(Singleton<AudioManager>.Instance.isSFXOn);
        Assert.Equal(0f, AudioController.GetCategory("BGM").Volume);
        Assert.Equal(QualityMode.Medium, Singleton<GameManager>.Instance.gameQuality);
        Assert.True(ObscuredPrefs.GetBool("SaveBattery"));
        Assert.False(Singleton<NotificationHandler>.Instance.IsNotificationShowing(CustomNotificationTypes.DailyBoss));
        Assert.True(Singleton<NotificationHandler>.Instance.IsNotificationShowing(CustomNotificationTypes.FreeGift));
    }

    // A language picked in the language panel refreshes the shown texts and is the language of the next start.
    [Fact]
    public void LanguageSwitchRefreshesTextsAndLasts()
    {
        GameBoot.Start();
        LanguagePanel panel = UI.menuWindow.languagePanel;
        panel.Show();
        LanguageBtn german = GameBoot.Get<List<LanguageBtn>>(panel, "buttons").Find(b => b.langCode == "DE");
        german.SetLanguage();
        panel.SwitchLanguage();
        Assert.Equal("STUFE 1", ShipLevelText());

        GameBoot.Restart();
        Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
        Assert.Equal("STUFE 1", ShipLevelText());
    }

    // Notifications are scheduled by type unless the player turned the type off; turning it off cancels its own, and the
    // first expedition's return, which has the type's id; going to the background schedules each expedition's return,
    // under its own id, and the next fleet ship; a resume clears the badge.
    [Fact]
    public void NotificationsFollowTheirTypesSwitchesAndAResumeClearsTheBadge()
    {
        GameBoot.StartReturning(41);
        NotificationHandler handler = Singleton<NotificationHandler>.Instance;
        UTNotifications.Manager manager = handler.NotificationManager;
        handler.SetNotification(CustomNotificationTypes.DailyBoss, 600);
        Assert.Contains(manager.Scheduled, n => n.Id == 1 && n.TriggerInSeconds == 600 && n.Title == "The daily beast is here");

        ExpeditionManager expeditions = Singleton<ExpeditionManager>.Instance;
        expeditions.ShowExpeditionPanel(expeditions.CaptainList[0]);
        expeditions.ExpeditionList[0].ActionButtonPressed();
        expeditions.ShowExpeditionPanel(expeditions.CaptainList[1]);
        expeditions.ExpeditionList[1].ActionButtonPressed();
        Assert.Contains(manager.Scheduled, n => n.Id == 3 && n.TriggerInSeconds >= 659 && n.Text.StartsWith("Captain Nova is back after 10"));

        UI.menuWindow.settingsWindow.ToggleDailyBossNotifications();
        UI.menuWindow.settingsWindow.ToggleExpedetionNotifications();
        Assert.DoesNotContain(manager.Scheduled, n => n.Id == 1 || n.Id == 3);
        handler.SetNotification(CustomNotificationTypes.DailyBoss, 600);
        handler.SetExpeditionNotification(expeditions.ExpeditionList[0]);
        Assert.Empty(manager.Scheduled.FindAll(n => n.Id == 1 || n.Id == 3));
        UI.menuWindow.settingsWindow.ToggleDailyBossNotifications();
        handler.SetNotification(CustomNotificationTypes.DailyBoss, 60);
        Assert.Contains(manager.Scheduled, n => n.Id == 1 && n.TriggerInSeconds == 60);

        UI.menuWindow.settingsWindow.ToggleExpedetionNotifications();
        manager.Badge = 2;
        Host.Pause(true);
        Assert.Contains(manager.Scheduled, n => n.Id == 3 && n.TriggerInSeconds >= 659 && n.Text.StartsWith("Captain Nova is back after "));
        Assert.Contains(manager.Scheduled, n => n.Id == 2 && n.Title == "New ship ready");
        Host.Pause(false);
        Assert.Equal(0, manager.Badge);
        Host.Run(5f);
        Assert.Contains(manager.Scheduled, n => n.Id == 9 && n.Text.StartsWith("Captain Vega is back after "));
        Assert.Contains(manager.Scheduled, n => n.Id == 4 && n.Title == "Gold is waiting");
    }

    // Facebook's popup comes at distance 201, the rating popup at 502; rating pays its crystals once whichever way
    // it is done; each follow link pays once and is recorded.
    [Fact]
    public void RatingAndFollowingPayOnce()
    {
        GameBoot.StartReturning(200);
        Currency crystals = Singleton<CurrencyManager>.Instance.Crystals;
        double start = crystals.Hidden;
        EnemyLevelInfo level = Singleton<EnemyShipManager>.Instance.LevelData;
        level.IncrementLevel();
        Assert.True(GameBoot.Get<FBPopup>(Singleton<PopUpManager>.Instance, "fbPopup").gameObject.activeSelf);
        level.SetLevel(501);
        level.IncrementLevel();
        Host.Run(1f);
        TwoButtonPopup popup = Object.FindObjectOfType<TwoButtonPopup>();
        Assert.Equal("POPUP_BTN_RATE  <sprite=0> 25", GameBoot.Get<TextMeshProUGUI>(popup, "button1Txt").text);
        popup.PrimaryButtonTrigger();
        UI.menuWindow.RateUsPressed();
        Assert.Equal(start + 25, (double)crystals.Hidden);
        Assert.True(Singleton<SaveManager>.Instance.WorkingGameData.Settings.RatingDone);

        FollowUsPage follow = (FollowUsPage)Host.Find(typeof(FollowUsPage));
        Assert.False(follow.gameObject.activeSelf); // hidden until the menu's follow button shows it
        follow.Show();
        follow.TwitterPressed();
        follow.TwitterPressed();
        follow.YoutubePressed();
        Assert.Equal(start + 45, (double)crystals.Hidden);
        Assert.Equal(new[] { 0, 1, 0, 1 }, Singleton<SaveManager>.Instance.WorkingGameData.Settings.followDone);
        Assert.True(GameBoot.Get<TextMeshProUGUI>(UI.menuWindow, "followRewardTxt").gameObject.activeSelf);
    }

    // The feedback popup comes 30 s after the login, and only once the comic is done; its button mails the title data's support address.
    [Fact]
    public void FeedbackPopupWaitsForThirtySecondsAndTheComic()
    {
        GameBoot.Start();
        Host.Run(25f);
        FeedbackPopup popup = GameBoot.Get<FeedbackPopup>(Singleton<PopUpManager>.Instance, "feedbackPopup");
        Assert.False(popup.gameObject.activeSelf);
        GameBoot.Tap(25);
        Host.Run(1f);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Enjoying the game?", GameBoot.Get<TextMeshProUGUI>(popup, "titleTxt").text);
        popup.PrimaryButtonTrigger();
        Assert.Contains(Host.Log, line => line.Contains("mailto:support@example.com?"));
    }

    // Offline, editing the profile shows the no-internet popup; the back key closes the top popup, then the top window,
    // then the dock, then asks to quit; a ban popup does not close.
    [Fact]
    public void BackKeyClosesPopupThenWindowThenDockThenAsksToQuit()
    {
        GameBoot.Start();
        Play();
        WindowTracker tracker = UI.windowTracker;
        UI.menuWindow.Show();
        Host.Run(1f);
        Host.SetNetwork(false);
        UI.menuWindow.statsWindow.EditProfile(); // the name popup needs the server
        Host.SetNetwork(true);
        Host.Run(1f);
        UIPopup noInternet = tracker.getTopMostPopup;
        Assert.Equal("No internet", GameBoot.Get<TextMeshProUGUI>(noInternet, "titleTxt").text);
        Back();
        Assert.False(noInternet.gameObject.activeSelf);
        Assert.IsType<FeedbackPopup>(tracker.getTopMostPopup);
        Back();
        Assert.Equal(0, tracker.activePopupCount);
        Back();
        Assert.False(UI.menuWindow.gameObject.activeSelf);
        Assert.Same(UI.namePopup, tracker.getTopmostWindow);
        Back();
        Assert.Equal(0, tracker.activeWindowCount);
        Assert.IsType<CricticalDialogueBox>(tracker.getTopMostPopup); // the tutorial goes on once the name popup closes
        Back();
        Assert.Equal(0, tracker.activePopupCount);

        UI.bottomPanel.Show();
        Host.Run(1f);
        Assert.True(BottomPanel.IsOpen);
        Back();
        Assert.False(BottomPanel.IsOpen);
        Back();
        TwoButtonPopup quit = GameBoot.Get<TwoButtonPopup>(Singleton<PopUpManager>.Instance, "quitPopup");
        Assert.Same(quit, tracker.getTopMostPopup);
        Assert.Equal("Quit", GameBoot.Get<TextMeshProUGUI>(quit, "titleTxt").text);

        Singleton<AntiCheatHandler>.Instance.SpeedHackDetected();
        Host.Run(1f);
        UIPopup ban = tracker.getTopMostPopup;
        Assert.Equal("Account banned", GameBoot.Get<TextMeshProUGUI>(ban, "titleTxt").text);
        Back();
        Assert.Same(ban, tracker.getTopMostPopup); // a ban cannot be closed
    }

    // A newer version in the title data stops the login at the force-update popup: the game is never set up.
    [Fact]
    public void NewerVersionOnTheServerShowsTheForceUpdatePopup()
    {
        GameBoot.Start(0f);
        SetTitleData("android_version", "1.0.1");
        Host.Run(20f);
        OneButtonPopup popup = Object.FindObjectOfType<OneButtonPopup>();
        Assert.Equal("Update needed", GameBoot.Get<TextMeshProUGUI>(popup, "titleTxt").text);
        Assert.False(Singleton<SaveManager>.Instance.HasGameLoaded);
    }

    // The title data's config overrides the assets' values: boss multipliers beyond the asset's one entry extend it, and the
    // configs after it are still applied.
    [Fact]
    public void ServerConfigOverridesTheAssetsValues()
    {
        GameBoot.Start(0f);
        SetTitleData("configData", "{\"EnemyConfig\": {\"hp\": 37, \"hpCoeff\": 1.536, \"hpMul\": 1, \"goldCoeff\": 1.418, \"bossHPMul\": [8, 9], \"bossGoldMul\": [10, 20]}, \"ShopConfig\": {\"goldShipmentMul\": 3}}");
        Host.Run(20f);
        Assert.Equal(new double[] { 8, 9 }, EnemyShipManager.Instance.Config.BossHPMultiplier);
        Assert.Equal(new double[] { 10, 20 }, EnemyShipManager.Instance.Config.BossGoldMultiplier);
        Assert.Equal(3f, Singleton<ShopManager>.Instance.Config.GoldShipmentMultiplier);
        Assert.True(SaveManager.Instance.HasGameLoaded);
    }

    // Help pages turn within their bounds, credits and stats open with the current values, and the ship tab's badge follows what gold can buy.
    [Fact]
    public void HelpCreditsStatsAndBadgesShowTheGame()
    {
        GameBoot.Start();
        MenuWindow menu = UI.menuWindow;
        menu.ShowHelp();
        GameObject next = GameBoot.Get<Button>(menu.helpWindow, "nextBtn").gameObject;
        GameObject previous = GameBoot.Get<Button>(menu.helpWindow, "previousBtn").gameObject;
        Assert.False(previous.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            menu.helpWindow.MoveToNext();
            Host.Run(0.2f);
        }
        Assert.False(next.activeSelf);
        Assert.Equal(-1240f, GameBoot.Get<RectTransform>(menu.helpWindow, "scrollingPanel").anchoredPosition.x, 1);
        menu.helpWindow.MoveToPrevious();
        Host.Run(0.2f);
        Assert.True(next.activeSelf && previous.activeSelf);

        menu.ShowCredits();
        Assert.True(menu.creditsScreen.gameObject.activeSelf);
        menu.ShowStats();
        Host.Run(0.5f);
        Assert.Equal("Enter your name", GameBoot.Get<TextMeshProUGUI>(menu.statsWindow, "playerName").text);
        Assert.Equal("1", GameBoot.Get<TextMeshProUGUI>(GameBoot.Get<ScrollRect>(menu.statsWindow, "scroller").GetComponent<StatStrip>(), "result").text);

        Notif shipTab = GameBoot.Get<Notif>(UI.alertNotifHandler, "shipTabNotif");
        Assert.False(shipTab.isShown);
        Singleton<CoinSpawner>.Instance.Explode(Singleton<FleetManager>.Instance.Ships[0].NextUpgradeCost);
        Host.Run(3f);
        Assert.True(shipTab.isGreen);
    }

    // The debug panel opens only once the title data's coupon password is redeemed; its currency cheats pay and its wipe leaves a fresh save.
    [Fact]
    public void DebugPanelOpensOnlyWithTheCouponPasswordAndPaysAndWipes()
    {
        GameBoot.Start(0f);
        SetTitleData("coupon_password", "letmein");
        Host.Run(20f);
        GameObject panel = GameBoot.Get<GameObject>(UI, "debugPanel");
        UI.DebugPanelTrigger.OnSubmit(null);
        Assert.False(panel.activeSelf);
        Singleton<VoucherValidationHandler>.Instance.RedeemVoucher("letmein");
        UI.DebugPanelTrigger.OnSubmit(null);
        Assert.True(panel.activeSelf);

        DebugPanel debug = panel.GetComponent<DebugPanel>();
        CurrencyManager currencies = Singleton<CurrencyManager>.Instance;
        Field(debug, "goldTxt").text = "1000";
        Field(debug, "crystalsTxt").text = "30";
        Field(debug, "creditsTxt").text = "7";
        debug.AddGold();
        debug.AddCrystals();
        debug.AddCredits();
        Assert.Equal(1000d, (double)currencies.Gold.Visual);
        Assert.Equal(30d, (double)currencies.Crystals.Visual);
        Assert.Equal(7d, (double)currencies.Data.Visual);

        debug.ClearData();
        Host.Run(1f);
        GameBoot.Restart();
        Assert.Equal(0d, (double)Singleton<CurrencyManager>.Instance.Gold.Hidden);
    }

    // In the game, the debug panel jumps forward only, paying the skipped level's gold, spawns a QTE and taps by itself.
    [Fact]
    public void DebugPanelJumpsSpawnsAQteAndAutoTaps()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        DebugPanel debug = GameBoot.Get<GameObject>(UI, "debugPanel").GetComponent<DebugPanel>();
        EnemyShipManager enemies = Singleton<EnemyShipManager>.Instance;
        Currency gold = Singleton<CurrencyManager>.Instance.Gold;
        double before = gold.Hidden;
        Field(debug, "distanceTxt").text = "25";
        GameBoot.Get<Toggle>(debug, "goldToggle").isOn = false;
        debug.GoToLevel();
        Host.Run(3f);
        Assert.Equal(25, (int)enemies.LevelData.CurrentLevel);
        Assert.Equal(before, (double)gold.Hidden);
        double pay = enemies.MaximumHealth * enemies.Config.healthToGoldPercent;
        Field(debug, "distanceTxt").text = "26";
        GameBoot.Get<Toggle>(debug, "goldToggle").isOn = true;
        debug.GoToLevel();
        Host.Run(3f);
        Assert.Equal(26, (int)enemies.LevelData.CurrentLevel);
        Assert.True(pay > 1);
        Assert.Equal(System.Math.Round(before + pay), (double)gold.Hidden); // gold is kept whole
        Field(debug, "distanceTxt").text = "3";
        debug.GoToLevel();
        Host.Run(3f);
        Assert.Equal(26, (int)enemies.LevelData.CurrentLevel);

        debug.SpawnQTE();
        Host.Run(0.5f);
        Assert.NotNull(Object.FindObjectOfType<QTE>());

        int taps = 0;
        Singleton<InputHandler>.Instance.OnAnyTapEvent += () => taps++;
        Field(debug, "AutoTapTimesPerSecondText").text = "5";
        debug.AutoTapToggled();
        Host.Run(2f);
        Assert.Equal(10, taps);
    }

    // A simulated run resolves kills by computed time, buys by return on investment, grinds past a boss it cannot
    // beat in time and fights it again once strong enough, and records it all, written as CSV on quit;
    // nothing goes to analytics or the cloud.
    [Fact]
    public void SimulationResolvesKillsBuysGrindsAndRecords()
    {
        GameBoot.Start(0f);
        while (Host.Find(typeof(GameManager)) == null)
        {
            Host.Step();
        }
        SimulationManager sim = Singleton<SimulationManager>.Instance;
        sim.IsSimulated = true;
        sim.ChangedTimeScale = 10f;
        sim.BossTimerAddition = -29f; // a boss must die within a second
        sim.SaveLocation = GameBoot.Folder;
        sim.FileName = "Run";
        Host.Run(20f);
        Play();
        EnemyShipManager enemies = Singleton<EnemyShipManager>.Instance;
        for (int i = 0; i < 50 && !sim.HasHitWall; i++)
        {
            Host.Run(0.1f);
        }
        Assert.True(enemies.AvoidingBoss);
        Assert.Equal(10, (int)enemies.LevelData.CurrentLevel);
        Assert.Equal(9, sim.EnemiesKilledEvents.Count);

        TechHelpWindow help = GameBoot.Get<TechHelpWindow>(Singleton<PopUpManager>.Instance, "fightHelp");
        for (int i = 0; i < 50 && enemies.LevelData.CurrentLevel < 11; i++)
        {
            Host.Run(0.2f);
            if (help.isOpen)
            {
                help.Hide(); // the first fight button's help, which the player closes
            }
        }
        Assert.Equal(11, (int)enemies.LevelData.CurrentLevel);
        Assert.False(sim.HasHitWall);
        Assert.True(sim.PotentialDPS >= sim.TargetDPS);
        Assert.Equal(sim.GameTime, System.Linq.Enumerable.Sum(sim.EnemiesKilledEvents, e => e.KillTime), 6);
        int playerLevel = Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel;
        Assert.True(playerLevel > 1);
        Assert.Equal(playerLevel - 1, sim.GoldWalletEvents.Count); // each purchase is recorded with the wallet

        UI.menuWindow.RateUsPressed(); // crystals and a design event, which go to the cloud and analytics outside a simulation
        Host.Run(3f);
        Assert.DoesNotContain(GameAnalyticsSDK.GameAnalytics.Events, e => e.StartsWith("Design"));
        Assert.False(Account().ContainsKey("Cookie"));

        Host.Quit(); // each event list is written as a CSV file, one row an event
        string[] kills = System.IO.File.ReadAllLines(System.IO.Path.Combine(GameBoot.Folder, "Run_EnemiesKilledEvents.csv"));
        Assert.Equal(sim.EnemiesKilledEvents.Count, kills.Length);
        Assert.StartsWith("1,1,0,0,", kills[0]);
        Assert.Equal(7, kills[0].Split(',').Length);
    }

    private static Text Field(DebugPanel debug, string name) => GameBoot.Get<Text>(debug, name);

    // The first run's way in; the player's press on the play button's copy also removes its pointer.
    private static void Play()
    {
        GameBoot.PlayFromHomeScreen();
        UI.pointerHandler.ClearAllPointers();
    }

    private static void Back()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Host.Run(1f);
    }

    private static string ShipLevelText() => GameBoot.Get<TextMeshProUGUI>(Object.FindObjectOfType<UpgradePlayerShip>(), "ShipLevel").text;

    // The server's title data (given before the login reads it) and the logged-in account's user data.
    private static void SetTitleData(string key, string value) => GameBoot.Get<Dictionary<string, string>>(Server(), "titleData")[key] = value;

    private static Dictionary<string, string> Account() => GameBoot.Get<Dictionary<string, string>>(GameBoot.Get<object>(Server(), "Session"), "Data");

    private static object Server() => typeof(PlayFab.PlayFabClientAPI).Assembly.GetType("PlayFab.PlayFabServer")
        .GetProperty("Current", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
}
