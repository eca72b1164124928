/*
 * Tests of research and technologies in a booted game, stepped by Host.Run so timed effects finish
 * before each check. ToGalaxy3 jumps the enemy to level 41 (galaxy 3), where the research button
 * turns interactable, and the research tests start from there. The technology tests fund Data
 * through PayData and drive each technology by its strip's button, then its info window. Progress
 * is read from the singletons and from the save's working data, which a restart loads back.
 */
using UnityEngine;
using Xunit;

public class ResearchTests
{
    // Galaxy 3 by the game's own jump (with its gold); the research tab unlocks there.
    private static ResearchStrip ToGalaxy3()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        ResearchStrip strip = (ResearchStrip)Host.Find(typeof(ResearchStrip));
        Assert.False(strip.researchBtn.interactable);
        EnemyShipManager.Instance.JumpToLevel(41, true);
        // The jump needs run time before the galaxy is read; level 41 falls in galaxy 3.
        Host.Run(5f);
        Assert.Equal(3, EnemyShipManager.Instance.LevelData.GalaxyLevel);
        Assert.True(strip.researchBtn.interactable);
        return strip;
    }

    // The research tab opens at galaxy 3; research resets the run and pays 5 x floor(4^1.5) = 40 Data.
    [Fact]
    public void ResearchResetsTheRunForData()
    {
        ResearchStrip strip = ToGalaxy3();
        PlayerShip ship = GameManager.Instance.PlayerShipObject;
        ((UpgradePlayerShip)Host.Find(typeof(UpgradePlayerShip))).OnActionButtonPressed();
        // Raising the ship from 1 to 2 lets the reset back to 1 be seen below.
        Assert.Equal(2, (int)ship.LevelData.CurrentLevel);

        strip.ShowResearchWindow();
        ResearchWindow window = TechnologyHandler.Instance.techWindow.researchWindow;
        Assert.EndsWith(" 40", GameBoot.Get<TMPro.TextMeshProUGUI>(window, "researchReward").text);
        // The test calls research twice, a second apart, yet expects research level 1, so the pair
        // yields one research; the 12 s run lets the reset finish.
        ResearchHandler.Instance.PerformResearch();
        Host.Run(1f);
        ResearchHandler.Instance.PerformResearch();
        Host.Run(12f);

        Assert.Equal(1, SaveManager.Instance.WorkingGameData.Research.lvl);
        Assert.Equal(40d, (double)CurrencyManager.Instance.Data.Visual);
        Assert.Equal(0d, (double)CurrencyManager.Instance.Gold.Hidden);
        Assert.Equal(1, (int)ship.LevelData.CurrentLevel);
        Assert.Equal(1, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        // After the reset the warp has ended and a fresh enemy is on screen.
        Assert.False(GameManager.Instance.WarpDriveObj.isWarping);
        Assert.True(EnemyShipManager.Instance.EnemyShipObject.HasSpawned);
    }

    // Advanced research pays the same Data for 100 crystals and keeps the run; without them nothing changes.
    [Fact]
    public void AdvancedResearchPaysDataForCrystals()
    {
        ToGalaxy3();
        Currency data = CurrencyManager.Instance.Data, crystals = CurrencyManager.Instance.Crystals;
        double gold = CurrencyManager.Instance.Gold.Hidden;
        // 99 crystals, one short of the 100 price; the wait lets them reach the balance.
        CrystalSpawner.Instance.Explode(99, 0);
        Host.Run(1.5f);
        ResearchHandler.Instance.PerformAdvancedResearch();
        Host.Run(1.5f);
        Assert.Equal(0d, (double)data.Hidden);
        Assert.Equal(99d, (double)crystals.Hidden);
        Assert.True(PopUpManager.Instance.noCrystalsPopup.gameObject.activeSelf);

        // One more makes exactly 100, so the purchase leaves the balance at 0.
        CrystalSpawner.Instance.Explode(1, 0);
        Host.Run(1.5f);
        ResearchHandler.Instance.PerformAdvancedResearch();
        Host.Run(1.5f);
        Assert.Equal(40d, (double)data.Visual);
        Assert.Equal(0d, (double)crystals.Hidden);
        // The run is kept: gold not lower, research level still 0, distance still at least 41.
        Assert.True(CurrencyManager.Instance.Gold.Hidden >= gold && gold > 0);
        Assert.Equal(0, (int)ResearchHandler.Instance.ResearchLevel);
        Assert.True(EnemyShipManager.Instance.LevelData.CurrentLevel >= 41);
    }

    /// <summary>
    /// Credits Data through the tech window's explosion; the 1.5 s run lets the amount land before
    /// the balance is read.
    /// </summary>
    private static void PayData(double amount)
    {
        TechnologyHandler.Instance.techWindow.dataExplosion.StartCoinsParticle(amount);
        Host.Run(1.5f);
    }

    // Two taps research Tap Damage for 10 Data, the info window levels it for 11, two taps on Extract revoke it and refund both;
    // a later technology's level is saved even when an earlier one has no saved entry.
    [Fact]
    public void TechnologyIsResearchedLevelledAndExtracted()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        TechnologyHandler handler = TechnologyHandler.Instance;
        Currency data = CurrencyManager.Instance.Data;
        ModifiableStat stat = GameManager.Instance.Variables.TechPlayerShipDamageMultiplier;
        Technology tech = handler.TechnologyList[0];
        // Warp Start's strip shows the levels it skips as a number.
        Assert.Equal("-5", GameBoot.Get<TMPro.TextMeshProUGUI>(handler.TechnologyList[6].UIComponent, "StatAmount").text);
        // 100 Data covers research (10) and one level (11), leaving 79.
        PayData(100);

        // The first press unlocks and the second researches, 100 - 10 = 90, with a 0.05 damage
        // bonus.
        tech.UIComponent.ActionButtonPressed();
        Assert.Equal(TechnologyState.Unlocked, tech.CurrentTechState);
        tech.UIComponent.ActionButtonPressed();
        Assert.Equal(TechnologyState.Researched, tech.CurrentTechState);
        Assert.Equal(90d, (double)data.Hidden);
        Assert.Equal(0.05f, (float)stat.bonus, 4);

        // A press on a researched technology opens its info window.
        tech.UIComponent.ActionButtonPressed();
        TechnologyInfoWindow info = handler.techWindow.infoWindow;
        Assert.True(info.gameObject.activeSelf);
        double cost = tech.NextUpgradeCost;
        Assert.Equal(11d, cost);
        info.LevelUp();
        Assert.Equal(2, (int)tech.CurrentTechnologyLevel);
        Assert.Equal(90d - cost, (double)data.Hidden);
        Assert.Equal(0.1f, (float)stat.bonus, 4);
        Assert.Equal(1.12f, handler.TechDamageMultiplier, 4);

        // Two Extract calls cost 20 crystals (100 to 80) and refund 10 + 11 = 21 Data, so 79 + 21
        // = 100.
        CrystalSpawner.Instance.Explode(100, 0);
        Host.Run(1.5f);
        info.Extract();
        info.Extract();
        Host.Run(1.5f);
        Assert.Equal(TechnologyState.Unlocked, tech.CurrentTechState);
        Assert.Equal(100d, (double)data.Hidden);
        Assert.Equal(80d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.Equal(0f, (float)stat.bonus, 4);
        Assert.Equal(1f, handler.TechDamageMultiplier);
        Assert.False(info.gameObject.activeSelf);

        // A save that lacks the first technology's entry (an older save's) still keeps a later one's level.
        Technology fleet = handler.TechnologyList[1];
        // Unlock, research, then open the info window, so the LevelUp below acts on this
        // technology and saves it at level 2.
        fleet.UIComponent.ActionButtonPressed();
        fleet.UIComponent.ActionButtonPressed();
        fleet.UIComponent.ActionButtonPressed();
        SaveManager.Instance.WorkingGameData.Tech.RemoveAll(t => t.Stat == tech.Data.Stat);
        info.LevelUp(); // the spend saves
        // The restart loads the save, so the level read after it must have been written.
        GameBoot.Restart();
        Assert.Equal(2, (int)TechnologyHandler.Instance.TechnologyList[1].CurrentTechnologyLevel);
    }

    // A locked technology or a short balance changes nothing; the unlock price rises with the count researched.
    [Fact]
    public void TechnologyIsRefusedWhenLockedOrShort()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        TechnologyHandler handler = TechnologyHandler.Instance;
        Currency data = CurrencyManager.Instance.Data;
        Technology tap = handler.TechnologyList[0], fleet = handler.TechnologyList[1], locked = handler.TechnologyList[3];
        // 34 Data: the first technology costs 10, leaving 24; the second's price is then 25, one
        // more than that, and PayData(1) makes it affordable, ending at 0.
        PayData(34);

        // Index 3 is locked: both presses leave it locked and spend nothing.
        locked.UIComponent.ActionButtonPressed();
        locked.UIComponent.ActionButtonPressed();
        Assert.Equal(TechnologyState.Locked, locked.CurrentTechState);
        tap.UIComponent.ActionButtonPressed();
        tap.UIComponent.ActionButtonPressed();
        Assert.Equal(24d, (double)data.Hidden);
        fleet.UIComponent.ActionButtonPressed();
        fleet.UIComponent.ActionButtonPressed();
        Assert.Equal(TechnologyState.Unlocked, fleet.CurrentTechState);
        Assert.Equal(24d, (double)data.Hidden);
        PayData(1);
        fleet.UIComponent.ActionButtonPressed();
        fleet.UIComponent.ActionButtonPressed();
        Assert.Equal(TechnologyState.Researched, fleet.CurrentTechState);
        Assert.Equal(0d, (double)data.Hidden);

        TechnologyInfoWindow info = handler.techWindow.infoWindow;
        // At a balance of 0 the action press leaves the info window shut; the image button opens
        // it, with level-up not interactable.
        tap.UIComponent.ActionButtonPressed();
        Assert.False(info.gameObject.activeSelf);
        tap.UIComponent.ImageButtonTrigger();
        Assert.False(GameBoot.Get<UnityEngine.UI.Button>(info, "lvlUpBtn").interactable);
        // Without crystals extraction is refused: the technology stays researched and the
        // no-crystals popup shows.
        info.Extract();
        info.Extract();
        Assert.Equal(TechnologyState.Researched, tap.CurrentTechState);
        Assert.True(PopUpManager.Instance.noCrystalsPopup.gameObject.activeSelf);
    }
}
