using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using Xunit;

public class BootTests
{
    // Boots as play/ does (the benchmark sets the quality), goes through the comic and the star map, and taps until the first kill.
    [Fact]
    public void FirstRunPlaysToAKillThatPaysGoldAndSaves()
    {
        GameBoot.Start();
        Assert.Equal(QualityMode.High, Singleton<GameManager>.Instance.gameQuality); // the benchmark's 40 screens
        GameBoot.PlayFromHomeScreen();
        GameBoot.PassTutorialStart();
        Assert.Equal(ActualUIState.InGame, Singleton<GameManager>.Instance.GameUIState);
        Assert.False(Singleton<GameManager>.Instance.IsPaused);
        Assert.True(Singleton<GameManager>.Instance.PlayerShipObject.gameObject.activeInHierarchy);

        EnemyLevelInfo level = Singleton<EnemyShipManager>.Instance.LevelData;
        int distance = level.CurrentLevel;
        for (int i = 0; i < 100 && (int)level.CurrentLevel == distance; i++)
        {
            GameBoot.Tap(5);
        }
        Assert.Equal(distance + 1, (int)level.CurrentLevel);
        Host.Run(3f);
        Assert.True(Singleton<CurrencyManager>.Instance.Gold.Hidden > 0);

        Singleton<SaveManager>.Instance.SaveData();
        Assert.Contains("\"maxLvl\":" + (distance + 1), ObscuredPrefs.GetString("Cookie"));
    }

    // The loading screen's tips rotate from GameManager's start while the login and the load run, and stop once it is loaded.
    [Fact]
    public void TipsShowWhileTheGameLoadsAndStopAfter()
    {
        GameBoot.Start(0f);
        TipsHandler tips = null;
        for (int i = 0; i < 1200 && (tips == null || GameBoot.Get<Coroutine>(tips, "tipRoutine") == null); i++)
        {
            Host.Step();
            tips = (TipsHandler)Host.Find(typeof(TipsHandler));
        }
        Assert.Matches("^TIP_([1-9]|10)$", GameBoot.Get<TextMeshProUGUI>(tips, "tipsText").text);
        Assert.False(Singleton<SaveManager>.Instance.HasGameLoaded);
        Host.Run(10f);
        Assert.True(Singleton<SaveManager>.Instance.HasGameLoaded);
        Assert.Null(GameBoot.Get<Coroutine>(tips, "tipRoutine"));
    }
}
