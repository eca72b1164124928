using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ProgressTests
{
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

    private static void KillOne()
    {
        EnemyLevelInfo level = EnemyShipManager.Instance.LevelData;
        int distance = level.CurrentLevel;
        for (int i = 0; i < 100 && (int)level.CurrentLevel == distance; i++)
        {
            GameBoot.Tap(5);
        }
    }

    // Nova is sent on the scout run; after its 600 s on the server clock the reward is doubled by the ad and the run resent.
    [Fact]
    public void ExpeditionRunsOnServerTimeAndPaysDoubledOnResend()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        GameBoot.PassTutorialStart();
        ExpeditionManager em = ExpeditionManager.Instance;
        Captain nova = em.CaptainList[0];
        Expedition scout = em.ExpeditionList[0];
        Assert.Equal(CaptainState.Locked, em.CaptainList[1].currentState);
        nova.UIComponent.ActionButtonTrigger();
        scout.UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        Assert.Equal(CaptainState.InProgress, nova.currentState);
        Assert.InRange(scout.TimeLeft, 598f, 600f);
        Assert.Contains(UTNotifications.Manager.Instance.Scheduled, n => n.Id == 3 && n.TriggerInSeconds == 660);
        Assert.Contains("\"Expeditions\":[{\"id\":0,\"State\":2,\"capID\":0", ObscuredPrefs.GetString("Cookie"));

        Host.Run(600f);
        Assert.Equal(ExpeditionState.Completed, scout.CurrentState);
        Currency gold = CurrencyManager.Instance.Gold, crystals = CurrencyManager.Instance.Crystals;
        double g0 = gold.Hidden, c0 = crystals.Hidden;
        nova.UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        em.InfoPanelObject.DoubleReward();
        Host.Run(1f);
        em.InfoPanelObject.Resend();
        Assert.Equal(1.5 * 10 * EnemyShipManager.Instance.GetEnemyShipGoldValue(), gold.Hidden - g0);
        Assert.Equal(2d, crystals.Hidden - c0);
        Assert.Equal(ExpeditionState.InProgress, scout.CurrentState);

        GameBoot.Restart();
        em = ExpeditionManager.Instance;
        Assert.Equal(ExpeditionState.InProgress, em.ExpeditionList[0].CurrentState);
        Assert.Equal(CaptainState.InProgress, em.CaptainList[0].currentState);
    }

    // At galaxy 3 every captain is free after a load; Vega's perk cuts 25% off the time, Orion's adds 20% to the gold.
    [Fact]
    public void CaptainsUnlockByGalaxyAndTheirPerksShortenOrRaise()
    {
        StartWith(save => save.Enemy.lvl = save.Enemy.maxLvl = 41);
        ExpeditionManager em = ExpeditionManager.Instance;
        Assert.All(em.CaptainList, c => Assert.Equal(CaptainState.Available, c.currentState));
        Captain vega = em.CaptainList[1], orion = em.CaptainList[2];
        vega.UIComponent.ActionButtonTrigger();
        em.ExpeditionList[1].UIComponent.ActionButtonTrigger();
        orion.UIComponent.ActionButtonTrigger();
        em.ExpeditionList[0].UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        Assert.InRange(em.ExpeditionList[1].TimeLeft, 2698f, 2700f);
        Assert.InRange(em.ExpeditionList[0].TimeLeft, 598f, 600f);

        Host.Run(600f);
        Currency gold = CurrencyManager.Instance.Gold;
        double g0 = gold.Hidden;
        orion.UIComponent.ActionButtonTrigger();
        Host.Run(1f);
        em.InfoPanelObject.CollectReward();
        Assert.Equal(1.2 * 10 * EnemyShipManager.Instance.GetEnemyShipGoldValue(), gold.Hidden - g0, 0);
        Assert.Equal(CaptainState.Available, orion.currentState);
        Assert.Equal(ExpeditionState.Available, em.ExpeditionList[0].CurrentState);
    }

    private static QuestBase Quest(int id) => GameBoot.Get<List<QuestBase>>(QuestManager.Instance, "scriptedQuests").Find(q => q.questData.QuestID == id);

    // The open dialogue's button (SHOW or CLAIM), as the player presses it.
    private static void PressDialogue()
    {
        PopUpManager.Instance.dialogueHandler.activeCritcalDialogue.ActionButtonTrigger();
        Host.Run(1f);
    }

    // Quest 1 (a kill) is started and claimed on its dialogues' buttons; quest 2 (5 kills) follows and is claimed on its strip.
    [Fact]
    public void TutorialQuestsRunInTurnAndPayTheirRewards()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        ((UIPointerController)Host.Find(typeof(UIPointerController))).Hide();
        ((NamePopup)Host.Find(typeof(NamePopup))).ContinueTrigger();
        Host.Run(2f);
        QuestBase tap = Quest(1), kill = Quest(2);
        Assert.Equal(QuestState.Intro, tap.CurrentState);
        PressDialogue();
        Assert.Equal(QuestState.Active, tap.CurrentState);
        Assert.Equal(QuestState.Listening, kill.CurrentState);
        KillOne();
        Assert.Equal(QuestState.Completed, tap.CurrentState);
        Currency gold = CurrencyManager.Instance.Gold;
        double g0 = gold.Hidden;
        PressDialogue();
        Assert.Equal(10d, gold.Hidden - g0);
        PressDialogue();
        Assert.Equal(QuestState.Active, kill.CurrentState);

        for (int i = 0; i < 5; i++)
        {
            KillOne();
        }
        Assert.Equal(QuestState.Completed, kill.CurrentState);
        g0 = gold.Hidden;
        kill.UIComponent.ActionButtonTrigger();
        Assert.Equal(20d, gold.Hidden - g0);
        SaveManager.Instance.SaveData();
        List<QuestSaveData> saved = SaveManager.Instance.WorkingGameData.Quest.ScriptedQ;
        Assert.True(saved.Find(q => q.ID == 1).Done && saved.Find(q => q.ID == 2).Done);
        Assert.Equal(QuestState.Discarded, saved.Find(q => q.ID == 2).State);

        // A pointer over the dimming, then one beside it without: the hide still ends the pause.
        UIPointerController pointers = UIManager.Instance.pointerHandler;
        pointers.PointAt(UIManager.Instance.bottomPanel.tabMenu.techBtn, true);
        pointers.PointAt(UIManager.Instance.bottomPanel.tabMenu.shopBtn, false);
        Assert.True(GameManager.Instance.IsPaused);
        pointers.Hide();
        Assert.False(GameManager.Instance.IsPaused);

        // A player past galaxy 3 who never researched, the research tutorial still waiting in the save: it starts.
        StartWith(save =>
        {
            save.Enemy.lvl = save.Enemy.maxLvl = 61;
            QuestSaveData research = save.Quest.ScriptedQ.Find(q => q.ID == 19);
            research.Done = false;
            research.State = QuestState.Listening;
        });
        Assert.Equal(4, EnemyShipManager.Instance.LevelData.GalaxyLevel);
        Assert.Equal(QuestState.Intro, Quest(19).CurrentState);
    }

    // Past the tutorial, two missions of different kinds start once a research is done; without one (below 151) none do.
    [Fact]
    public void CommonMissionsStartOnceResearchOrDistanceAllows()
    {
        StartWith(save => save.Player.lvl = 150);
        KillOne();
        Assert.Equal(2, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        Assert.Empty(GameBoot.Get<List<QuestBase>>(QuestManager.Instance, "activeCQ"));

        StartWith(save => save.Research.lvl = 1);
        List<QuestBase> active = GameBoot.Get<List<QuestBase>>(QuestManager.Instance, "activeCQ");
        Assert.Equal(2, active.Count);
        Assert.NotEqual(active[0].GetType(), active[1].GetType());
        Assert.All(active, q => Assert.Equal(QuestState.Active, q.CurrentState));
        Assert.All(active, q => Assert.NotNull(q.UIComponent));

        // At galaxy 3, both missions under way (an upgrade, then kills until each has progress): a research discards
        // the two, and the two after start from nothing.
        StartWith(save => { save.Research.lvl = 1; save.Enemy.lvl = save.Enemy.maxLvl = 41; save.Player.lvl = 150; save.GameSave.Gold = 1e12; });
        active = GameBoot.Get<List<QuestBase>>(QuestManager.Instance, "activeCQ");
        ((UpgradePlayerShip)Host.Find(typeof(UpgradePlayerShip))).OnActionButtonPressed();
        for (int i = 0; i < 5 && active.Exists(q => q.progressAmount == 0); i++)
        {
            KillOne();
        }
        Assert.All(active, q => Assert.True(q.progressAmount > 0));
        ResearchHandler.Instance.PerformResearch();
        Host.Run(12f);
        Assert.Equal(2, active.Count);
        Assert.All(active, q => Assert.Equal(0d, q.progressAmount));
    }

    // A first run opens on the comic; taps turn its pages to the end, the home screen returns and comicDone is saved.
    [Fact]
    public void FirstRunComicEndsOnTheHomeScreenOnce()
    {
        GameBoot.Start();
        ComicPanel comic = (ComicPanel)Host.Find(typeof(ComicPanel));
        Assert.Equal(ActualUIState.Intro, GameManager.Instance.GameUIState);
        Assert.True(comic.gameObject.activeSelf);
        GameBoot.Tap(25);
        Assert.Equal(ActualUIState.HomeScreen, GameManager.Instance.GameUIState);
        Assert.False(comic.gameObject.activeSelf);
        Assert.True(UIManager.Instance.introManager.gameObject.activeSelf);
        SaveManager.Instance.SaveData();
        Assert.Contains("\"comicDone\":true", ObscuredPrefs.GetString("Cookie"));

        GameBoot.Restart();
        Assert.Equal(ActualUIState.HomeScreen, GameManager.Instance.GameUIState);
        Assert.False(((ComicPanel)Host.Find(typeof(ComicPanel))).gameObject.activeSelf);
    }

    // The first boss down, galaxy 1's story dialogue shows (the game paused) and its flag is set; a tap ends it.
    [Fact]
    public void GalaxyDialogueShowsAfterTheFirstBossAndSetsItsFlag()
    {
        StartWith(save => { save.Enemy.lvl = save.Enemy.maxLvl = 10; save.Player.lvl = 150; });
        int[] flags = SaveManager.Instance.WorkingGameData.GalaxyDialogues;
        Assert.Equal(0, flags[0]);
        KillOne();
        Host.Run(3f);
        Assert.True(GalaxyDialogue.isShowing);
        Assert.True(GameManager.Instance.IsPaused);
        Assert.Equal(1, flags[0]);
        GalaxyDialogue dialogue = PopUpManager.Instance.galaxyDialogue;
        Assert.Equal("Commander", GameBoot.Get<TMPro.TextMeshProUGUI>(dialogue, "left_char_name").text);
        dialogue.ShowNext();
        Assert.False(GalaxyDialogue.isShowing);
        Assert.False(GameManager.Instance.IsPaused);
    }

    // 500 taps reach the Tapper's first tier; its strip's claim pays 5 crystals and moves it to the next tier, saved;
    // the unfinished Titan Killer's claim pays nothing, and the achievements window lists every strip.
    [Fact]
    public void TapsReachAnAchievementWhoseClaimPaysCrystals()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        SpaceTitanAchievement tapper = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.Tapper);
        GameBoot.Tap(500 - (int)(double)tapper.Progress);
        Assert.True(tapper.completed);
        double c0 = CurrencyManager.Instance.Crystals.Hidden;
        AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.BossKiller).uiStrip.ClaimTrigger();
        Assert.Equal(c0, (double)CurrencyManager.Instance.Crystals.Hidden);
        tapper.uiStrip.ClaimTrigger();
        Assert.Equal(5d, CurrencyManager.Instance.Crystals.Hidden - c0);
        Assert.Equal(1, (int)tapper.Level);
        Assert.False(tapper.completed);
        tapper.uiStrip.ClaimTrigger();
        Assert.Equal(5d, CurrencyManager.Instance.Crystals.Hidden - c0);
        SaveManager.Instance.SaveData();
        Assert.Contains("{\"Type\":5,\"lvl\":1,", ObscuredPrefs.GetString("Cookie"));

        MenuWindow menu = UIManager.Instance.menuWindow;
        menu.ShowAchievements();
        Assert.Equal(AchievementManager.Instance.Achievements.Count, GameBoot.Get<AchievementStrip[]>(menu.achievementsWindow, "strips").Length);
    }

    // The repeatable ad viewer: 5 ads reach it, and its claim starts it over from nothing.
    [Fact]
    public void AdViewerAchievementStartsOverWhenClaimed()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        SpaceTitanAchievement viewer = AchievementManager.Instance.RepeatableAchievement;
        for (int i = 0; i < 5; i++)
        {
            AdsManager.Instance.ShowRewardedAd(() => { }, "test");
            Host.Run(1f);
        }
        Assert.True(viewer.completed);
        double c0 = CurrencyManager.Instance.Crystals.Hidden;
        viewer.uiStrip.ClaimTrigger();
        Assert.Equal(5d, CurrencyManager.Instance.Crystals.Hidden - c0);
        Assert.Equal(0, (int)viewer.Level);
        Assert.Equal(0d, (double)viewer.Progress);
        Assert.False(viewer.completed);
    }
}
