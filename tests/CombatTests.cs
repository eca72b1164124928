using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using CodeStage.AntiCheat.ObscuredTypes;

public class CombatTests
{
    private readonly ITestOutputHelper o;
    public CombatTests(ITestOutputHelper o) { this.o = o; }

    private static void StartAt(int distance, Action<GameData> more = null)
    {
        GameBoot.Start(0f);
        GameData save = new GameData { version = "1.0" };
        foreach (QuestData q in QuestManager.Instance.config._scriptedQuests)
        {
            save.Quest.ScriptedQ.Add(new QuestSaveData { ID = q.QuestID, Target = q.target, Done = true });
        }
        save.GameSave.comicDone = true;
        save.Enemy.lvl = save.Enemy.maxLvl = distance;
        save.GameSave.LastSaveTime = DateTime.UtcNow.ToString();
        more?.Invoke(save);
        ObscuredPrefs.SetString("Cookie", JsonUtility.ToJson(save));
        Host.Run(14f);
    }

    public static void StartAtPub(int d, Action<GameData> more = null) => StartAt(d, more);
    void S(string s)
    {
        var m = EnemyShipManager.Instance;
        o.WriteLine(Time.time + " " + s + " lvl " + m.LevelData.CurrentLevel + " " + m.CurrentEnemyType + " hp " + m.CurrentHealth + "/" + m.MaximumHealth + " spawned " + m.EnemyShipObject.HasSpawned + " player " + GameManager.Instance.PlayerShipObject.HealthData.CurrentHealth + " paused " + GameManager.Instance.IsPaused + " state " + GameManager.Instance.GameUIState + " gold " + CurrencyManager.Instance.Gold.Hidden + " avoid " + m.AvoidingBoss);
    }

    [Fact]
    public void ExploreBoss()
    {
        StartAt(10);
        S("start");
        Host.Run(10f); S("10s");
        Host.Run(30f); S("40s");
        Host.Run(30f); S("70s");
        Host.Run(30f); S("100s");
        Host.Run(5f); S("105s");
        Host.Run(5f); S("110s");
        o.WriteLine("pausers " + string.Join(",", GameBoot.Get<System.Collections.Generic.List<object>>(GameManager.Instance, "pausingObjects")));
        o.WriteLine("bossbtn " + UIManager.Instance.topPanel.BossButton.interactable + " swarm " + EnemyShipManager.Instance.IsSwarm);
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR") || l.Contains("Exception") || l.Contains("arning"))) o.WriteLine(l.Substring(0, Math.Min(l.Length, 300)));
    }
}

public class CombatTests2
{
    private readonly ITestOutputHelper o;
    public CombatTests2(ITestOutputHelper o) { this.o = o; }
    void S(string s)
    {
        var m = EnemyShipManager.Instance;
        o.WriteLine(Time.time + " " + s + " lvl " + m.LevelData.CurrentLevel + " " + m.CurrentEnemyType + " hp " + m.CurrentHealth + "/" + m.MaximumHealth + " spawned " + m.EnemyShipObject.HasSpawned + " player " + GameManager.Instance.PlayerShipObject.HealthData.CurrentHealth + " paused " + GameManager.Instance.IsPaused + " gold " + CurrencyManager.Instance.Gold.Hidden + " avoid " + m.AvoidingBoss + " dmg " + GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage());
    }
    [Fact]
    public void ExploreTap()
    {
        CombatTests.StartAtPub(3);
        S("start");
        for (int i = 0; i < 8; i++) { GameBoot.Tap(1); S("tap"); }
        Host.Run(3f); S("3s");
    }
    [Fact]
    public void ExploreFleet()
    {
        CombatTests.StartAtPub(3, g => { g.Fleet[0].lvl = 1; g.GameSave.adsRemoved = true; });
        S("start");
        o.WriteLine("ship " + FleetManager.Instance.Ships[0].HasSpawned + " drone " + FleetManager.Instance.drones[0].HasSpawned + " dps " + FleetManager.Instance.EffectiveDPS);
        for (int i = 0; i < 6; i++) { Host.Run(5f); S("5s"); }
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR") || l.Contains("Exception"))) o.WriteLine(l.Substring(0, Math.Min(l.Length, 300)));
    }
    void D() { var g = PopUpManager.Instance.galaxyDialogue; o.WriteLine("  dlg showing " + GalaxyDialogue.isShowing + " active " + g.gameObject.activeInHierarchy + " sector " + EnemyShipManager.Instance.LevelData.SectorLevel + " galaxy " + EnemyShipManager.Instance.LevelData.GalaxyLevel + " hg " + EnemyShipManager.Instance.HighestGalaxyReached + " dlgs " + string.Join(",", SaveManager.Instance.WorkingGameData.GalaxyDialogues) + " warping " + GameManager.Instance.WarpDriveObj.isWarping + " unlocked " + UIManager.Instance.starMapHandler.unlockedSectors); }
    [Fact]
    public void ExploreTravel()
    {
        CombatTests.StartAtPub(10, g => g.Player.lvl = 30);
        S("start"); D();
        GameBoot.Tap(3); S("tap3"); D();
        Host.Run(3f); S("3s"); D();
        for (int i = 0; i < 5 && GalaxyDialogue.isShowing; i++) { PopUpManager.Instance.galaxyDialogue.ShowNext(); Host.Run(1f); }
        S("dlg done"); D();
        for (int i = 0; i < 12 && EnemyShipManager.Instance.LevelData.CurrentLevel < 20; i++) { GameBoot.Tap(3); Host.Run(1.5f); }
        Host.Run(3f); S("at 20"); D();
        for (int i = 0; i < 5 && GalaxyDialogue.isShowing; i++) { PopUpManager.Instance.galaxyDialogue.ShowNext(); Host.Run(1f); }
        Host.Run(3f); S("mega"); D();
        GameBoot.Tap(10); S("tap10"); D();
        Host.Run(3f); S("3s"); D();
        for (int i = 0; i < 5 && GalaxyDialogue.isShowing; i++) { PopUpManager.Instance.galaxyDialogue.ShowNext(); Host.Run(1f); }
        S("victory done"); D();
        Host.Run(10f); S("10s"); D();
        o.WriteLine("starmap " + UIManager.Instance.starMapHandler.gameObject.activeInHierarchy + " paused by " + string.Join(",", GameBoot.Get<System.Collections.Generic.List<object>>(GameManager.Instance, "pausingObjects")));
        UIManager.Instance.starMapHandler.Hide(); Host.Run(2f); S("map hidden"); D();
        for (int i = 0; i < 5 && GalaxyDialogue.isShowing; i++) { PopUpManager.Instance.galaxyDialogue.ShowNext(); Host.Run(1f); }
        Host.Run(3f); S("intro2 done"); D();
        o.WriteLine("loaded sector " + GameBoot.Get<int>(SectorLoader.Instance, "currentLoadedSector") + " paused by " + string.Join(",", GameBoot.Get<System.Collections.Generic.List<object>>(GameManager.Instance, "pausingObjects")));
        GameBoot.Tap(3); Host.Run(3f); S("kill in 2");
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR") || l.Contains("Exception")|| l.Contains("WARN"))) o.WriteLine(l.Substring(0, Math.Min(l.Length, 300)));
    }
    [Fact]
    public void ExploreDaily()
    {
        CombatTests.StartAtPub(25, g => { g.Player.lvl = 30; g.GameSave.DBosses = 2; g.GameSave.LastDBossTime = DateTime.UtcNow.Date.AddDays(-1).ToString(); });
        var mw = QuestManager.Instance.missionsWindow;
        S("start"); o.WriteLine("fight " + GameBoot.Get<UnityEngine.UI.Button>(mw, "fightBtn").interactable + " streak " + EnemyShipManager.Instance.NumberOfDaysInARow + " server " + TimeManager.Instance.ServerTime);
        EnemyShipManager.Instance.SwitchDailyBoss(true);
        Host.Run(4f); S("switched");
        o.WriteLine("fight " + GameBoot.Get<UnityEngine.UI.Button>(mw, "fightBtn").interactable);
        GameBoot.Tap(3); S("tapped");
        Host.Run(3f); S("3s");
        var pops = UnityEngine.Object.FindObjectsOfType<TwoButtonPopup>();
        foreach (var p in pops) o.WriteLine("popup " + p.name + " " + GameBoot.Get<TMPro.TextMeshProUGUI>(p, "descriptionTxt").text);
        pops.First(p => GameBoot.Get<TMPro.TextMeshProUGUI>(p, "descriptionTxt").text.Contains("Daily")).SecondaryButtonTrigger();
        Host.Run(3f); S("paid");
        o.WriteLine("streak " + EnemyShipManager.Instance.NumberOfDaysInARow + " crystals " + CurrencyManager.Instance.Crystals.Hidden + " data " + CurrencyManager.Instance.Data.Hidden);
        pops = UnityEngine.Object.FindObjectsOfType<TwoButtonPopup>();
        foreach (var p in pops) o.WriteLine("popup " + p.name + " " + GameBoot.Get<TMPro.TextMeshProUGUI>(p, "descriptionTxt").text);
        SaveManager.Instance.SaveData();
        o.WriteLine(SaveManager.Instance.WorkingGameData.GameSave.DBosses + " " + SaveManager.Instance.WorkingGameData.GameSave.LastDBossTime);
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR") || l.Contains("Exception")|| l.Contains("WARN"))) o.WriteLine(l.Substring(0, Math.Min(l.Length, 300)));
    }
}
