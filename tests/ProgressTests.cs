using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ProgressTests
{
    private readonly ITestOutputHelper o;
    public ProgressTests(ITestOutputHelper o) { this.o = o; }

    // A returning player's save, the tutorial quests done, as the game would have written it; then the boot.
    private static void StartWith(Action<GameData> edit)
    {
        GameBoot.Start(0f);
        GameData save = new GameData { version = "1.0" };
        foreach (QuestData q in QuestManager.Instance.config._scriptedQuests)
        {
            save.Quest.ScriptedQ.Add(new QuestSaveData { ID = q.QuestID, Target = q.target, Done = true });
        }
        save.GameSave.comicDone = true;
        save.Enemy.lvl = save.Enemy.maxLvl = 1;
        save.GameSave.LastSaveTime = DateTime.UtcNow.ToString();
        edit(save);
        ObscuredPrefs.SetString("Cookie", JsonUtility.ToJson(save));
        Host.Run(14f);
    }

    [Fact]
    public void ExpeditionRunsOnServerTimeAndPaysDoubledOnResend()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        GameBoot.PassTutorialStart();
        ExpeditionManager em = ExpeditionManager.Instance;
        Captain nova = em.CaptainList[0];
        Expedition scout = em.ExpeditionList[0];
        Currency gold = CurrencyManager.Instance.Gold, crystals = CurrencyManager.Instance.Crystals;
        o.WriteLine(string.Join(",", em.CaptainList.Select(c => c.currentState)));
        nova.UIComponent.ActionButtonTrigger();
        scout.UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        o.WriteLine($"{scout.CurrentState} {scout.TimeLeft} {nova.currentState} notif {string.Join(",", UTNotifications.Manager.Instance.Scheduled.Select(n => n.Id + ":" + n.TriggerInSeconds))}");
        o.WriteLine(ObscuredPrefs.GetString("Cookie"));
        Host.Run(600f);
        o.WriteLine($"{scout.CurrentState} {scout.TimeLeft} {nova.currentState}");
        double g0 = gold.Hidden, c0 = crystals.Hidden, value = EnemyShipManager.Instance.GetEnemyShipGoldValue();
        nova.UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        em.InfoPanelObject.DoubleReward();
        Host.Run(1f);
        em.InfoPanelObject.Resend();
        Host.Run(3f);
        o.WriteLine($"gold {gold.Hidden - g0} value {value} cr {crystals.Hidden - c0} {scout.CurrentState} {scout.TimeLeft} {nova.currentState} info {em.InfoPanelObject.gameObject.activeSelf}");
        GameBoot.Restart();
        em = ExpeditionManager.Instance;
        o.WriteLine($"after restart {string.Join(",", em.CaptainList.Select(c => c.currentState))} {em.ExpeditionList[0].CurrentState} {em.ExpeditionList[0].TimeLeft} {em.ExpeditionList[0].LinkedCaptain?.Data.Name}");
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR"))) o.WriteLine(l);
    }

    [Fact]
    public void CaptainsUnlockByGalaxyAndTheirPerksShortenOrRaise()
    {
        StartWith(save => save.Enemy.lvl = save.Enemy.maxLvl = 41);
        ExpeditionManager em = ExpeditionManager.Instance;
        o.WriteLine("galaxy " + EnemyShipManager.Instance.HighestGalaxyReached + " " + string.Join(",", em.CaptainList.Select(c => c.currentState)) + " ui " + GameManager.Instance.GameUIState + " paused " + GameManager.Instance.IsPaused);
        Captain vega = em.CaptainList[1], orion = em.CaptainList[2];
        vega.UIComponent.ActionButtonTrigger();
        em.ExpeditionList[1].UIComponent.ActionButtonTrigger();
        orion.UIComponent.ActionButtonTrigger();
        em.ExpeditionList[0].UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        o.WriteLine($"vega {em.ExpeditionList[1].TimeLeft} orion {em.ExpeditionList[0].TimeLeft}");
        Host.Run(600f);
        Currency gold = CurrencyManager.Instance.Gold;
        double g0 = gold.Hidden, value = EnemyShipManager.Instance.GetEnemyShipGoldValue();
        orion.UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        em.InfoPanelObject.CollectReward();
        Host.Run(3f);
        o.WriteLine($"gold {gold.Hidden - g0} value {value} orion {orion.currentState} {em.ExpeditionList[0].CurrentState}");
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR"))) o.WriteLine(l);
    }

    private static QuestBase Quest(int id) => GameBoot.Get<System.Collections.Generic.List<QuestBase>>(QuestManager.Instance, "scriptedQuests").Find(q => q.questData.QuestID == id);

    // The open dialogue's button (SHOW or CLAIM), as the player presses it.
    private static void PressDialogue()
    {
        PopUpManager.Instance.dialogueHandler.activeCritcalDialogue.ActionButtonTrigger();
        Host.Run(1f);
    }

    private static void KillOne()
    {
        EnemyLevelInfo level = EnemyShipManager.Instance.LevelData;
        int distance = level.CurrentLevel;
        for (int i = 0; i < 100 && (int)level.CurrentLevel == distance; i++)
        {
            GameBoot.Tap(5);
        }
    }

    [Fact]
    public void TutorialQuestsRunInTurnAndPayTheirRewards()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        ((UIPointerController)Host.Find(typeof(UIPointerController))).Hide();
        ((NamePopup)Host.Find(typeof(NamePopup))).ContinueTrigger();
        Host.Run(2f);
        QuestBase tap = Quest(1), kill = Quest(2);
        o.WriteLine($"{tap.CurrentState} {kill.CurrentState} {PopUpManager.Instance.dialogueHandler.activeCritcalDialogue?.assigneeName.text}");
        PressDialogue();
        o.WriteLine($"{tap.CurrentState} {kill.CurrentState}");
        KillOne();
        o.WriteLine($"{tap.CurrentState} {kill.CurrentState}");
        Currency gold = CurrencyManager.Instance.Gold;
        double g0 = gold.Hidden;
        PressDialogue();
        o.WriteLine($"claim {gold.Hidden - g0} {tap.CurrentState} {kill.CurrentState}");
        PressDialogue();
        o.WriteLine($"{tap.CurrentState} {kill.CurrentState} strip {kill.UIComponent != null}");
        for (int i = 0; i < 5; i++) KillOne();
        o.WriteLine($"{tap.CurrentState} {kill.CurrentState} {kill.progressAmount} strip {kill.UIComponent != null}");
        g0 = gold.Hidden;
        kill.UIComponent.ActionButtonTrigger();
        o.WriteLine($"claim {gold.Hidden - g0} {tap.CurrentState} {kill.CurrentState} {Quest(3).CurrentState}");
        SaveManager.Instance.SaveData();
        o.WriteLine(string.Join(",", SaveManager.Instance.WorkingGameData.Quest.ScriptedQ.Select(q => q.ID + ":" + q.State + ":" + q.Done)));
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR"))) o.WriteLine(l);
    }

    void Drive(string tag)
    {
        for (int i = 0; i < 10 && PopUpManager.Instance.dialogueHandler.activeCritcalDialogue != null; i++) PressDialogue();
        ((UIPointerController)Host.Find(typeof(UIPointerController))).Hide();
        Host.Run(1f);
        for (int i = 0; i < 10 && PopUpManager.Instance.dialogueHandler.activeCritcalDialogue != null; i++) PressDialogue();
        var list = GameBoot.Get<System.Collections.Generic.List<QuestBase>>(QuestManager.Instance, "scriptedQuests");
        o.WriteLine(tag + " " + string.Join(" ", list.Select(q => q.questData.QuestID + ":" + q.CurrentState)) + " gold " + CurrencyManager.Instance.Gold.Hidden + " cr " + CurrencyManager.Instance.Crystals.Hidden + " paused " + string.Join(",", GameBoot.Get<System.Collections.Generic.List<object>>(GameManager.Instance, "pausingObjects")) + " spawned " + GameManager.Instance.PlayerShipObject.HasSpawned + " ui " + GameManager.Instance.GameUIState);
    }

    [Fact]
    public void ExploreChain()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        ((UIPointerController)Host.Find(typeof(UIPointerController))).Hide();
        ((NamePopup)Host.Find(typeof(NamePopup))).ContinueTrigger();
        Host.Run(2f);
        Drive("start");
        KillOne(); Drive("k1");
        for (int i = 0; i < 5; i++) KillOne();
        Drive("k5");
        var c = CurrencyManager.Instance.Gold; c.IncrementHidden(100000); c.Sync(); Host.Run(1); Drive("gold");
        GameManager.Instance.PlayerShipObject.uiComponent.OnActionButtonPressed(); Host.Run(1); Drive("ship");
        FleetManager.Instance.Ships[0].UIComponent.OnActionButtonPressed(); Host.Run(1); Drive("fleet0");
        FleetManager.Instance.Ships[1].UIComponent.OnActionButtonPressed(); Host.Run(1); Drive("fleet1");
        var ship = GameManager.Instance.PlayerShipObject;
        for (int i = 0; i < 30 && ship.LevelData.CurrentLevel < AbilityManager.Instance.LaserAbility.UnlockLevel; i++) { ship.uiComponent.OnActionButtonPressed(); Host.Run(1f); }
        Drive("shiplvl " + ship.LevelData.CurrentLevel + " laser at " + AbilityManager.Instance.LaserAbility.UnlockLevel);
        AbilityManager.Instance.LaserAbility.UpgradeStrip.OnActionButtonPressed(); Host.Run(1); Drive("laser");
        AbilityManager.Instance.LaserAbility.ButtonPanel.TriggerAbility(); Host.Run(1); Drive("uselaser");
        var em = ExpeditionManager.Instance;
        em.CaptainList[0].UIComponent.ActionButtonTrigger(); em.ExpeditionList[0].UIComponent.ActionButtonTrigger(); Host.Run(1); Drive("send");
        Host.Run(600); Drive("back");
        em.CaptainList[0].UIComponent.ActionButtonTrigger(); Host.Run(1); em.InfoPanelObject.CollectReward(); Host.Run(2); Drive("collect");
        EnemyShipManager.Instance.JumpToLevel(41, true); Host.Run(5f); Drive("g3");
        ResearchStrip strip = (ResearchStrip)Host.Find(typeof(ResearchStrip));
        strip.ShowResearchWindow(); Host.Run(1); ResearchHandler.Instance.PerformResearch(); Host.Run(1f); ResearchHandler.Instance.PerformResearch(); Host.Run(12f); Drive("research " + ResearchHandler.Instance.ResearchLevel);
        var tech = TechnologyHandler.Instance.TechnologyList[0];
        tech.UIComponent.ActionButtonPressed(); tech.UIComponent.ActionButtonPressed(); Host.Run(1); Drive("tech " + tech.CurrentTechState + " data " + CurrencyManager.Instance.Data.Hidden);
        for (int i = 0; i < 3; i++) { KillOne(); Drive("kill lvl " + EnemyShipManager.Instance.LevelData.CurrentLevel + " req " + ShopManager.Instance.Config.GoldShipmentDistanceRequirement); }
        ShopManager.Instance.GetItem(ShopItemType.GoldBurst).UIComponent.ActionButtonTrigger(); Host.Run(0.5f); ShopManager.Instance.shopWindow.popup.PurchaseTrigger(); Host.Run(4f); Drive("ship");
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR") || l.Contains("Exception"))) o.WriteLine(l);
    }

    [Fact]
    public void ExploreGalaxy()
    {
        StartWith(save => { save.Enemy.lvl = save.Enemy.maxLvl = 10; save.Player.lvl = 150; });
        var m = EnemyShipManager.Instance;
        o.WriteLine($"lvl {m.LevelData.CurrentLevel} type {m.CurrentEnemyType} hp {m.CurrentHealth} flags {string.Join(",", SaveManager.Instance.WorkingGameData.GalaxyDialogues)} ui {GameManager.Instance.GameUIState} paused {GameManager.Instance.IsPaused}");
        KillOne();
        o.WriteLine($"lvl {m.LevelData.CurrentLevel} type {m.CurrentEnemyType} showing {GalaxyDialogue.isShowing} flags {string.Join(",", SaveManager.Instance.WorkingGameData.GalaxyDialogues)} paused {GameManager.Instance.IsPaused}");
        Host.Run(3f);
        o.WriteLine($"lvl {m.LevelData.CurrentLevel} type {m.CurrentEnemyType} showing {GalaxyDialogue.isShowing} flags {string.Join(",", SaveManager.Instance.WorkingGameData.GalaxyDialogues)} paused {GameManager.Instance.IsPaused}");
        var gd = PopUpManager.Instance.galaxyDialogue;
        for (int i = 0; i < 6 && GalaxyDialogue.isShowing; i++) { gd.ShowNext(); Host.Run(1f); o.WriteLine(" text " + GameBoot.Get<TypewriterText>(gd, "leftMsg").GetComponent<TMPro.TextMeshProUGUI>().text + "|" + GameBoot.Get<TMPro.TextMeshProUGUI>(gd, "left_char_name").text); }
        o.WriteLine($"lvl {m.LevelData.CurrentLevel} showing {GalaxyDialogue.isShowing} paused {GameManager.Instance.IsPaused}");
        foreach (var l in Host.Log.Where(l => l.Contains("ERROR") || l.Contains("Exception"))) o.WriteLine(l);
    }
}
