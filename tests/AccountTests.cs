using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using Xunit;

// Jobs 1, 2, 25, 26, 32, 33: account, profile, the event and its board, save and load, analytics, anti-cheat.
public class AccountTests
{
    /// <summary>
    /// Reads the text of the TextMeshPro label held in the named field of owner, so the UI is
    /// checked by what it shows.
    /// </summary>
    static string Text(object owner, string field) => GameBoot.Get<TextMeshProUGUI>(owner, field).text;

    /// <summary>
    /// True when any live OneButtonPopup carries the ban title; the ban tests take this as the sign
    /// that the ban reached the player.
    /// </summary>
    static bool BanPopupShown() =>
        UnityEngine.Object.FindObjectsOfType<OneButtonPopup>().Any(p => Text(p, "titleTxt") == "Account banned");

    // The PlayFab stand-in's user data of the signed-in player, asked as the game asks it.
    static string CloudData(string key)
    {
        string value = null;
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => value = r.Data[key].Value, e => { });
        Host.Run(0.1f);
        return value;
    }

    [Fact]
    public void StartupLogsInByDeviceIdAndCancelledSocialLoginsLeaveTheAccount()
    {
        // After the default boot the device-ID login has finished: the client is logged in, cloud
        // save is on and the settings window shows the PlayFab ID.
        GameBoot.Start();
        LoginHandler login = Singleton<LoginHandler>.Instance;
        string id = login.PlayFabID;
        Assert.True(PlayFabClientAPI.IsClientLoggedIn());
        Assert.True(Singleton<SaveManager>.Instance.IsCloudSaveEnabled);
        Assert.Equal("ID: " + id, Text(Singleton<UIManager>.Instance.menuWindow.settingsWindow, "playFabIDTxt"));

        // The ad tint panel covers the screen while an authentication is in flight; seeing it on
        // and then off shows that the attempt started and ended.
        GameObject tint = Singleton<UIManager>.Instance.AdTintPanel.gameObject;
        login.InGameAuthenticate();
        Assert.True(tint.activeSelf);
        // After the attempt ends the account is still not linked to Facebook, and no Facebook
        // reward flag has been written.
        Host.Run(1.5f);
        Assert.False(tint.activeSelf);
        Assert.False(login.isLoggedInToFacebook);
        Assert.False(ObscuredPrefs.GetBool("FacebookRewardGiven", false));

        // A social login that ends without success must also leave the same PlayFab ID, so the
        // account is not swapped.
        login.InGameSocialAuthenticate();
        Host.Run(2.5f);
        Assert.False(tint.activeSelf);
        Assert.Equal(id, (string)login.PlayFabID);
    }

    [Fact]
    public void BannedAccountGetsOnlyTheBanPopup()
    {
        // Before the game logs in, this device's account is made and banned on the server.
        GameBoot.Start(5f);
        // Logs in with the custom ID the game will also use, the device identifier, and runs the
        // CheatDetected cloud script, so the server marks this account before the game's own
        // login.
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = PlayFabSettings.DeviceUniqueIdentifier, CreateAccount = true }, r =>
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = "CheatDetected", FunctionParameter = new Dictionary<string, string> { { "CheatType", "SpeedCheat" } } }, null, null), null);
        // Fifteen seconds cover the delayed boot and the game's login, which then meets the banned
        // account.
        Host.Run(15f);
        Assert.True(BanPopupShown());
        // A banned start never loads the save.
        Assert.False(Singleton<SaveManager>.Instance.HasGameLoaded);
    }

    [Fact]
    public void LoginFailingWithoutANetworkStartsTheGameOffline()
    {
        // With Start(0f) the test can cut the network before the login runs; the failed login then
        // falls back to an offline start at the intro, with cloud save off and the save loaded.
        GameBoot.Start(0f);
        Host.SetNetwork(false);
        Host.Run(15f);
        Assert.False(PlayFabClientAPI.IsClientLoggedIn());
        Assert.False(Singleton<SaveManager>.Instance.IsCloudSaveEnabled);
        Assert.True(Singleton<SaveManager>.Instance.HasGameLoaded);
        Assert.Equal(ActualUIState.Intro, Singleton<GameManager>.Instance.GameUIState);
    }

    [Fact]
    public void ProfileNameIsScreenedAndSentWithThePortrait()
    {
        GameBoot.Start();
        StatsWindow stats = Singleton<UIManager>.Instance.menuWindow.statsWindow;
        NamePopup popup = Singleton<UIManager>.Instance.namePopup;
        // The popup's input field is reached through GameBoot.Get and typed into directly.
        TMP_InputField input = GameBoot.Get<TMP_InputField>(popup, "nameInput");
        stats.Show();
        // A player who never set a name sees the placeholder text.
        Assert.Equal("Enter your name", Text(stats, "playerName"));
        stats.EditProfile();
        Assert.True(popup.gameObject.activeSelf);

        // A name that fails the screening keeps the popup open with the not-acceptable message.
        input.text = "Bigshitter";
        popup.ContinueTrigger();
        Assert.Equal("Entered name not acceptable", Text(popup, "errorMsg"));
        // Picks the third portrait, index 2; that index is what is stored as PlayerPotrait and
        // what names the shown sprite Potrait_2.
        popup.SelectPotrait(GameBoot.Get<PotraitHolder[]>(popup, "potraits")[2]);
        input.text = "Captain Zed";
        popup.ContinueTrigger();
        Host.Run(1f);
        // The accepted name comes back lowercased: Captain Zed is stored and shown as captain zed,
        // and nameEntered is set in the save.
        Assert.Equal("captain zed", Singleton<LoginHandler>.Instance.PlayerName);
        Assert.Equal("2", Singleton<LoginHandler>.Instance.PlayerPotrait);
        Assert.True(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.nameEntered);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal("captain zed", Text(stats, "playerName"));
        Assert.Equal("Potrait_2", GameBoot.Get<UnityEngine.UI.Image>(stats, "playerPotrait").sprite.name);

        stats.EditProfile();
        // A single space is rejected for length, and the earlier name is kept.
        input.text = " ";
        popup.ContinueTrigger();
        Assert.Equal("Name has to have atleast 3 characters", Text(popup, "errorMsg"));
        Assert.Equal("captain zed", Singleton<LoginHandler>.Instance.PlayerName);
    }

    [Fact]
    public void SaveReachesPrefsAndCloudAndTheNextStartLoadsEveryPart()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        Currency gold = Singleton<CurrencyManager>.Instance.Gold;
        // Gold is given and the ship's action button pressed, so the save differs from a fresh
        // game; the check below reads Player lvl as 2.
        gold.IncrementHidden(1000);
        gold.Sync();
        Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.OnActionButtonPressed();
        // SaveData(true) writes the local copy, and after the run the cloud copy holds the same
        // string.
        Singleton<SaveManager>.Instance.SaveData(true);
        Host.Run(3f);
        string local = ObscuredPrefs.GetString("Cookie");
        Assert.Equal(local, CloudData("Cookie"));

        // The second start gets a save that has come further in every part.
        JsonNode save = JsonNode.Parse(local);
        Assert.Equal(2, (int)save["Player"]["lvl"]);
        save["Research"]["lvl"] = 1;
        save["Enemy"]["lvl"] = 12;
        save["Enemy"]["maxLvl"] = 12;
        save["Ability"][0]["lvl"] = 2;
        save["Tech"][0]["curLvl"] = 1;
        save["Shop"][0]["lvl"] = 1;
        save["GameSave"]["Crystals"] = 40;
        save["GameSave"]["Credits"] = 7;
        save["Settings"]["notifPopups"][0] = 0;
        // The edited string replaces the local copy, and Restart boots from it; a returning save
        // opens at the home screen.
        ObscuredPrefs.SetString("Cookie", save.ToJsonString());
        GameBoot.Restart();
        Assert.Equal(ActualUIState.HomeScreen, Singleton<GameManager>.Instance.GameUIState);
        // Gold is a double, so it is compared to three decimal places.
        Assert.Equal((double)save["GameSave"]["Gold"], (double)Singleton<CurrencyManager>.Instance.Gold.Hidden, 3);
        Assert.Equal(40d, (double)Singleton<CurrencyManager>.Instance.Crystals.Hidden);
        Assert.Equal(12, (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
        Assert.Equal(1, (int)Singleton<ResearchHandler>.Instance.ResearchLevel);
        // notifPopups[0] set to 0 turns the daily boss notification popup off.
        Assert.False(Singleton<PopUpManager>.Instance.ShowDailyBossNotifPopup);
        // SaveData(false) rewrites the local copy, and each listed part must come back as it was
        // loaded; GameSave is not compared whole, only its Credits.
        Singleton<SaveManager>.Instance.SaveData(false);
        JsonNode again = JsonNode.Parse(ObscuredPrefs.GetString("Cookie"));
        foreach (string part in new[] { "Research", "Enemy", "Player", "Fleet", "Ability", "Tech", "Shop", "Settings" })
        {
            Assert.True(JsonNode.DeepEquals(save[part], again[part]), part);
        }
        Assert.Equal(7d, (double)again["GameSave"]["Credits"]);

        // ClearData must reset both the local and the cloud copy to the JSON of a new GameData.
        Singleton<DebugPanel>.Instance.ClearData();
        Host.Run(0.5f);
        string wiped = JsonUtility.ToJson(new GameData());
        Assert.Equal(wiped, ObscuredPrefs.GetString("Cookie"));
        Assert.Equal(wiped, CloudData("Cookie"));
        // A save right after the wipe must not bring back the old state.
        Singleton<SaveManager>.Instance.SaveData(true);
        Assert.Equal(wiped, ObscuredPrefs.GetString("Cookie"));
    }

    // A save written on a day-first device, its shop list shorter than the shop's boosts, still loads in full.
    [Fact]
    public void ASaveWithDayFirstDatesAndAShortShopListStillLoads()
    {
        // This device reads dates another way.
        const string dayFirst = "31.12.2024 10:00:00";
        // The test means something only where this string cannot be parsed under the current
        // culture, so that is checked first.
        Assert.False(DateTime.TryParse(dayFirst, out _));
        // StartReturning boots a save at distance 12 after the lambda edits it: every stored time
        // becomes the day-first string, and the shop list is cut to its first entry.
        GameBoot.StartReturning(12, save =>
        {
            save.GameSave.LastSaveTime = save.GameSave.LastDBossTime = save.GameSave.LastFreeGift = save.GameSave.LastPrem_QTETime = dayFirst;
            save.GameSave.LastOfferTime = save.GameSave.LastInterstetial = dayFirst;
            save.Login.LastLoginTime = save.Login.FirstLoginTime = save.Research.LastResearchTime = dayFirst;
            save.Ability.ForEach(a => a.TriggerTime = dayFirst);
            save.Shop.RemoveRange(1, save.Shop.Count - 1);
        });
        Assert.Equal(ActualUIState.InGame, Singleton<GameManager>.Instance.GameUIState);
        Assert.Equal(12, (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
        // The load must get through the bad dates and the short list without any exception in the
        // log.
        Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
    }

    // A new device (an empty save folder) on the same server comes back from the account's cloud copy.
    [Fact]
    public void AFreshSaveFolderComesBackFromTheCloudCopy()
    {
        GameBoot.StartReturning(12);
        Singleton<SaveManager>.Instance.SaveData(true);
        Host.Run(3f);
        // Deleting GameBoot.Folder removes the local save, so the restart can only get distance 12
        // from the cloud copy written three seconds before.
        System.IO.Directory.Delete(GameBoot.Folder, true);
        GameBoot.Restart();
        Assert.Equal(12, (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
    }

    /// <summary>
    /// Builds a save JSON for the resolve test: id marks which copy won, and LastSaveTime is
    /// minutesAgo before now in the current culture's format. Example: Copy("local", "1.0", 3, 9,
    /// 0) is a 1.0 save with research 3 and distance 9, saved just now.
    /// </summary>
    static string Copy(string id, string version, int research, int enemy, int minutesAgo, bool force = false)
    {
        GameData data = new GameData { PlayFabID = id, version = version, ForceOnlineSave = force };
        data.Research.lvl = research;
        data.Enemy.lvl = enemy;
        data.GameSave.LastSaveTime = DateTime.Now.AddMinutes(-minutesAgo).ToString();
        return JsonUtility.ToJson(data);
    }

    // Which copy Init takes: a forced cloud copy, then the newer version, then research, distance, the later save.
    [Fact]
    public void LocalAndCloudCopiesResolveByTheirRules()
    {
        GameBoot.Start();
        SaveManager save = Singleton<SaveManager>.Instance;
        // Puts local under Cookie, or removes the key when local is null, hands cloud to
        // LoadOnlineSaveData, runs Init and returns the winner's PlayFabID, so each call settles
        // one pair.
        string Resolve(string local, string cloud)
        {
            if (local == null) ObscuredPrefs.DeleteKey("Cookie"); else ObscuredPrefs.SetString("Cookie", local);
            save.LoadOnlineSaveData(cloud);
            save.Init();
            return save.WorkingGameData.PlayFabID;
        }
        // A forced cloud copy wins over a local copy that is ahead in research (3 over 1) and
        // distance (9 over 1), and the force flag is cleared after it is taken.
        Assert.Equal("cloud", Resolve(Copy("local", "1.0", 3, 9, 0), Copy("cloud", "1.0", 1, 1, 9, true)));
        Assert.False(save.WorkingGameData.ForceOnlineSave);
        // Without force, version 1.1 beats 1.0 whichever side it is on.
        Assert.Equal("cloud", Resolve(Copy("local", "1.0", 3, 9, 0), Copy("cloud", "1.1", 1, 1, 9)));
        Assert.Equal("local", Resolve(Copy("local", "1.1", 1, 1, 9), Copy("cloud", "1.0", 3, 9, 0)));
        // Same version: higher research wins, 2 over 1, even against distance 9 over 1 and an
        // older save.
        Assert.Equal("local", Resolve(Copy("local", "1.0", 2, 1, 9), Copy("cloud", "1.0", 1, 9, 0)));
        // Same research 2: higher distance wins, 6 over 5, even though the cloud copy is nine
        // minutes older.
        Assert.Equal("cloud", Resolve(Copy("local", "1.0", 2, 5, 0), Copy("cloud", "1.0", 2, 6, 9)));
        // All else equal, the later save wins: local from 1 minute ago beats cloud from 9 minutes
        // ago.
        Assert.Equal("local", Resolve(Copy("local", "1.0", 2, 5, 1), Copy("cloud", "1.0", 2, 5, 9)));
        // With no local copy the cloud copy is taken.
        Assert.Equal("cloud", Resolve(null, Copy("cloud", "1.0", 0, 1, 9)));
        // A copy saved on a day-first device counts as the older one.
        JsonNode dayFirst = JsonNode.Parse(Copy("cloud", "1.0", 2, 5, 0));
        dayFirst["GameSave"]["LastSaveTime"] = "31.12.2024 10:00:00";
        // The day-first cloud copy, otherwise equal and saved now, loses to a local copy saved
        // nine minutes ago.
        Assert.Equal("local", Resolve(Copy("local", "1.0", 2, 5, 9), dayFirst.ToJsonString()));
    }

    [Fact]
    public void EventRegistersDropsCandyToTheBoardAndPaysTheTierOnce()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        GameBoot.PassTutorialStart();
        EventManager events = Singleton<EventManager>.Instance;
        EventUIManager ui = events.uiHandler;
        NamePopup popup = Singleton<UIManager>.Instance.namePopup;
        Singleton<EnemyShipManager>.Instance.JumpToLevel(51, false);
        Host.Run(5f);

        // Without a name the board button opens the name popup first; after the name the event
        // details window opens, and its continue registers the player.
        ui.LeaderboardButtonCallback();
        Assert.True(popup.gameObject.activeSelf);
        GameBoot.Get<TMP_InputField>(popup, "nameInput").text = "Pumpkin";
        popup.ContinueTrigger();
        Host.Run(1f);
        Assert.True(ui.eventDetailsWindow.gameObject.activeSelf);
        ui.eventDetailsWindow.ContinueTrigger();
        Host.Run(1f);
        Assert.True(events.IsRegisteredForCurrentLeaderboard);
        TextMeshProUGUI counter = GameBoot.Get<TextMeshProUGUI>(Singleton<UIManager>.Instance.topPanel, "collectableCounterTxt");
        // Once registered, the top panel shows the candy counter.
        Assert.True(counter.gameObject.activeSelf);

        EnemyLevelInfo level = Singleton<EnemyShipManager>.Instance.LevelData;
        // Taps up to 100 rounds of five until the enemy at distance 51 dies; the kill drops event
        // candy, which the counter must show.
        for (int i = 0; i < 100 && (int)level.CurrentLevel == 51; i++)
        {
            GameBoot.Tap(5);
        }
        Host.Run(1f);
        int candy = Singleton<CurrencyManager>.Instance.EventCurrency;
        Assert.True(candy > 0);
        Assert.Equal(candy.ToString(), counter.text);

        ui.LeaderboardButtonCallback();
        Host.Run(1f);
        LeaderboardWindow board = ui.leaderboardWindow;
        // The player is alone on the board: first, the name lowercased, and the candy count
        // collected.
        LeaderboardStrip mine = Assert.Single(GameBoot.Get<List<LeaderboardStrip>>(board, "activeStrips"));
        Assert.Equal("1. pumpkin " + candy, Text(mine, "rank") + " " + Text(mine, "playerName") + " " + Text(mine, "collectionCount"));
        board.BackTrigger();

        // A return within the day: the login hands over the registration, so the icon opens the board again.
        GameBoot.Restart();
        ui = Singleton<EventManager>.Instance.uiHandler;
        board = ui.leaderboardWindow;
        ui.LeaderboardButtonCallback();
        Host.Run(1f);
        Assert.True(board.gameObject.activeSelf);
        board.BackTrigger();

        // The day's board closes at the server's midnight; the next press shows the result to collect.
        TimeManager time = Singleton<TimeManager>.Instance;
        // The wait is measured on the server's clock: at 23:00 server time it runs 3600 + 400
        // seconds, so the board has closed past midnight.
        Host.Run((float)(time.ServerTime.Date.AddDays(1) - time.ServerTime).TotalSeconds + 400f, 60f);
        ui.LeaderboardButtonCallback();
        Host.Run(2f);
        Assert.True(GameBoot.Get<GameObject>(board, "state_2").activeSelf);
        // First place pays the 500 tier, shown as the amount and the crystal sprite.
        Assert.Equal("500  <sprite=0>", Text(board, "rewardToCollect"));
        Currency crystals = Singleton<CurrencyManager>.Instance.Crystals;
        double before = crystals.Hidden;
        board.CollectTrigger();
        Host.Run(3f);
        Assert.Equal(before + 500, (double)crystals.Hidden);
        // A second collect pays nothing more: crystals stay at before + 500.
        board.CollectTrigger();
        Host.Run(3f);
        Assert.Equal(before + 500, (double)crystals.Hidden);
    }

    // A player who never joined leaves the game past the board's reset: the icon waits for their event data and comes back.
    [Fact]
    public void EventIconComesBackAfterTheResetForAPlayerWhoNeverJoined()
    {
        GameBoot.Start();
        TimeManager time = Singleton<TimeManager>.Instance;
        // The game is away until 400 seconds past the next server midnight.
        Host.Away((float)(time.ServerTime.Date.AddDays(1) - time.ServerTime).TotalSeconds + 400f);
        Host.Run(1f);
        // Sent to the background again, now past the reset.
        Host.Pause(true);
        Host.Run(1f);
        // The board button is usable again once the new day's event data has come back.
        Assert.True(GameBoot.Get<UnityEngine.UI.Button>(Singleton<UIManager>.Instance.topPanel, "leaderboardButton").interactable);
    }

    // Eleven rivals drop more candy than the player on the day's board; the next day's start shows
    // the closed board with the player's own row from it, twelfth, and the 11-50 tier to collect.
    [Fact]
    public void ClosedBoardBeyondTheTopTenShowsThePlayersRankOnIt()
    {
        GameBoot.StartReturning(51);
        // The leaderboard statistic the cloud scripts below add candy to.
        string stat = Singleton<EventManager>.Instance.StatName;
        // Each joins in turn on the server; the player's own login comes last, as the game's session.
        foreach (string id in Enumerable.Range(0, 11).Select(i => "rival" + i).Append(PlayFabSettings.DeviceUniqueIdentifier))
        {
            // The calls pass no callbacks; the Host.Run after the loop lets them finish. Eleven
            // rivals post 50 candy each and the player 5, so the player ranks twelfth.
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = id, CreateAccount = true }, null, null);
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = "RegisterForEvent", FunctionParameter = new Dictionary<string, string> { { "statToChange", stat } } }, null, null);
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = "RewardHalloweenCandy", FunctionParameter = new Dictionary<string, string> { { "statToChange", stat }, { "enemyType", "Normal" }, { "rewardCount", id.StartsWith("rival") ? "50" : "5" } } }, null, null);
        }
        Host.Run(1f);
        TimeManager time = Singleton<TimeManager>.Instance;
        Host.Away((float)(time.ServerTime.Date.AddDays(1) - time.ServerTime).TotalSeconds + 400f);
        GameBoot.Restart();
        LeaderboardWindow board = Singleton<EventManager>.Instance.uiHandler.leaderboardWindow;
        Assert.True(GameBoot.Get<GameObject>(board, "state_2").activeSelf);
        // Rank 12 falls in the 11-50 tier, which pays 100.
        Assert.Equal("100  <sprite=0>", Text(board, "rewardToCollect"));
        string me = Singleton<LoginHandler>.Instance.PlayFabID;
        // The player never set a name, so the row is found by the PlayFab ID shown in its name.
        LeaderboardStrip mine = GameBoot.Get<List<LeaderboardStrip>>(board, "activeStrips").Single(s => Text(s, "playerName") == me);
        Assert.Equal("12. 5", Text(mine, "rank") + " " + Text(mine, "collectionCount"));
    }

    [Fact]
    public void EventOutsideItsDatesCannotBeJoined()
    {
        GameBoot.Start();
        EventManager events = Singleton<EventManager>.Instance;
        EventUIManager ui = events.uiHandler;
        EventDates dates = events.HalloweenEventData.Dates;
        // With dates in the past the board button opens the event-complete popup instead of
        // registering.
        dates.Start = "2020-10-01";
        dates.End = "2020-11-01";
        ui.LeaderboardButtonCallback();
        Assert.True(ui.eventCompletePopup.gameObject.activeSelf);

        // With dates in the future the details window shows its participation message, and
        // continuing does not register the player.
        dates.Start = "2099-10-01";
        dates.End = "2099-11-01";
        ui.ShowEventDetailsWindow();
        Assert.True(GameBoot.Get<TextMeshProUGUI>(ui.eventDetailsWindow, "participationMsg").gameObject.activeSelf);
        ui.eventDetailsWindow.ContinueTrigger();
        Host.Run(1f);
        Assert.False(events.HasParticipated);
    }

    [Fact]
    public void AnalyticsQueueUntilLoginReachPlayFabAndStopWhenSimulated()
    {
        // Start(12f) leaves time before the login, so the first event must wait in the queue.
        GameBoot.Start(12f);
        AnalyticsHandler analytics = Singleton<AnalyticsHandler>.Instance;
        analytics.RaiseAnalyticsEvent("Test:Early");
        // GameAnalytics.Events records design events with a Design prefix; the early one is not
        // sent before the login.
        Assert.DoesNotContain("Design Test:Early", GameAnalytics.Events);
        Host.Run(15f);
        // After the login the held event is sent after the CustomId entry, and the queue is empty.
        Assert.True(GameAnalytics.Events.IndexOf("Design Test:Early") > GameAnalytics.Events.FindIndex(e => e.StartsWith("CustomId ")));
        Assert.Empty(analytics.QueuedEvents);

        // With a value and true as the third argument the event is also written to PlayFab: the
        // colon becomes an underscore, and the value 3 arrives as the string Data.
        analytics.RaiseAnalyticsEvent("Test:Written", 3f, true);
        Host.Run(0.1f);
        Type server = typeof(PlayFabClientAPI).Assembly.GetType("PlayFab.PlayFabServer");
        object me = GameBoot.Get<object>(server.GetProperty("Current", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "Session");
        var written = GameBoot.Get<List<(string Name, Dictionary<string, object> Body)>>(me, "Events");
        Assert.Contains(written, e => e.Name == "Test_Written" && (string)e.Body["Data"] == "3");

        // In a simulated game an event reaches neither GameAnalytics nor PlayFab.
        Singleton<SimulationManager>.Instance.IsSimulated = true;
        int count = GameAnalytics.Events.Count;
        analytics.RaiseAnalyticsEvent("Test:Simulated", null, true);
        Host.Run(0.1f);
        Assert.Equal(count, GameAnalytics.Events.Count);
        Assert.DoesNotContain(written, e => e.Name == "Test_Simulated");
    }

    [Fact]
    public void DetectedCheatBansPausesShowsTheBanPopupAndTheBanLastsToTheNextStart()
    {
        GameBoot.Start();
        ((AntiCheatHandler)Host.Find(typeof(AntiCheatHandler))).SpeedHackDetected();
        Host.Run(0.5f);
        Assert.True(Singleton<GameManager>.Instance.IsPaused);
        Assert.True(BanPopupShown());

        // After a restart the ban popup shows again and the save is not loaded.
        GameBoot.Restart();
        Assert.True(BanPopupShown());
        Assert.False(Singleton<SaveManager>.Instance.HasGameLoaded);
    }
}
