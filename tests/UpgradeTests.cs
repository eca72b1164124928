/*
 * Tests of the main ship's, the fleet ships' and the abilities' upgrades, run on a game booted
 * past the tutorial's start. Play boots the game and returns the player ship; SetGold puts gold in
 * place without kills; RunUntil steps the game in half-second slices, tapping through pauses;
 * Dismiss waits until the game has stayed unpaused for a while. Each fact presses strips and
 * ability buttons, then checks levels, states, the gold taken, GameVariables values and the saved
 * data. Most gold checks compare Gold.Hidden before and after a press, so any kill gold paid in
 * between would count too.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests
{
    private static Currency Gold => CurrencyManager.Instance.Gold;
    private static GameVariables Vars => GameManager.Instance.Variables;

    private static PlayerShip Play()
    {
        GameBoot.Start();
        GameBoot.PlayFromHomeScreen();
        GameBoot.PassTutorialStart();
        // GameBoot.PassTutorialStart runs before the ship is returned, so every fact starts past
        // the tutorial's opening.
        return GameManager.Instance.PlayerShipObject;
    }

    // The gold a run of kills would leave, set outright.
    private static void SetGold(double amount)
    {
        Gold.SetHidden(amount);
        // The bulk-button checks run right after SetGold with no Host.Run in between, so they
        // depend on this SetHidden and Sync pair alone.
        Gold.Sync();
    }

    // Runs the game, tapping away the quests' dialogues that pause it, until done (or the time is up).
    private static bool RunUntil(Func<bool> done, float seconds = 40f)
    {
        // With the default of 40 s this takes at most 80 steps, and it stops early once done
        // returns true.
        for (float t = 0; t < seconds && !done(); t += 0.5f)
        {
            if (GameManager.Instance.IsPaused)
            {
                // A paused game is tapped once before each step so quest dialogues don't stall the
                // run.
                GameBoot.Tap(1);
            }
            Host.Run(0.5f);
        }
        // done is checked once more after the loop, so a condition reached on the last step still
        // counts; callers assert the result when a timeout should fail the test.
        return done();
    }

    private static void Dismiss()
    {
        int calm = 0;
        // calm counts checks in a row with the game unpaused and drops back to 0 on any pause, so
        // the wait ends after five calm checks. Dismiss ignores the result, so a timeout here
        // doesn't fail the test.
        RunUntil(() => (calm = GameManager.Instance.IsPaused ? 0 : calm + 1) > 4);
    }

    [Fact]
    public void MainShipUpgradeChargesItsCostAndRaisesDamage()
    {
        PlayerShip ship = Play();
        UpgradePlayerShip strip = ship.uiComponent;
        SetGold(10);
        // 10 gold is short of the first upgrade's 11, so the level and the gold stay as they were.
        strip.OnActionButtonPressed();
        Assert.Equal(1, (int)ship.LevelData.CurrentLevel);
        Assert.Equal(10, (double)Gold.Hidden);

        SetGold(100);
        strip.OnActionButtonPressed();
        Assert.Equal(2, (int)ship.LevelData.CurrentLevel);
        // 100 − 11 = 89, the level-1 cost from the formula in the next test.
        Assert.Equal(89, (double)Gold.Hidden);
        // (10 + 10 * 1.07) base damage, times 1 + 2% a level.
        Assert.Equal(20.7 * 1.04, ship.GetCurrentLevelDamage(), 3);
        Assert.EndsWith(" 2", GameBoot.Get<TextMeshProUGUI>(strip, "ShipLevel").text);
        SaveManager.Instance.SaveData();
        // SaveData writes the new level to the player's saved record.
        Assert.Equal(2, SaveManager.Instance.WorkingGameData.Player.lvl);
    }

    // Cost = ceil(10 * 1.02^lvl * max(0.02, 1 - discount)); the bulk buttons by affordable levels; phases at 10, 25, 50.
    [Fact]
    public void MainShipCostsBulkCountsAndPhases()
    {
        PlayerShip ship = Play();
        UpgradePlayerShip strip = ship.uiComponent;
        // Worked from the formula at level 1: ceil(10 × 1.02) = 11; with a 0.5 discount, ceil(5.1)
        // = 6; with a discount of 2, 1 − 2 is below the 0.02 floor, so ceil(0.204) = 1.
        Assert.Equal(11, ship.GetNextUpgradeCost());
        Vars.UpgradeDiscount.bonus = 0.5f;
        Assert.Equal(6, ship.GetNextUpgradeCost());
        Vars.UpgradeDiscount.bonus = 2f;
        Assert.Equal(1, ship.GetNextUpgradeCost());
        // The discount goes back to 0 so the costs used below are undiscounted.
        Vars.UpgradeDiscount.bonus = 0f;

        // Two paid taps within a second open the bulk buttons; a tap within a second of the last reopens them.
        SetGold(100);
        strip.OnActionButtonPressed();
        // Two paid taps take the ship from level 1 to level 3.
        strip.OnActionButtonPressed();
        Button mini = GameBoot.Get<Button>(strip, "miniUpgradeBtn"), mega = GameBoot.Get<Button>(strip, "megaUpgradeBtn");
        double cost = ship.GetUpgradeCostsForSpecificLevels(8);
        SetGold(cost + 1);
        Assert.True(mini.gameObject.activeSelf);
        Assert.False(mega.gameObject.activeSelf);
        Assert.Equal("Level +8", GameBoot.Get<TextMeshProUGUI>(strip, "miniUpgradeLevels").text);
        double before = Gold.Hidden;
        strip.MiniUpgrade();
        // Eight levels from level 3 reach level 11.
        Assert.Equal(11, (int)ship.LevelData.CurrentLevel);
        // The expected gold is rounded before it is compared.
        Assert.Equal(Math.Round(before - cost), (double)Gold.Hidden);

        SetGold(1000);
        strip.OnActionButtonPressed();
        SetGold(ship.GetUpgradeCostsForSpecificLevels(5) + 1);
        // A single tap takes the ship to level 12; with only five levels affordable from there,
        // the mini button stays hidden.
        Assert.False(mini.gameObject.activeSelf);

        SetGold(1000);
        strip.OnActionButtonPressed();
        SetGold(ship.GetUpgradeCostsForSpecificLevels(60) + 1);
        Assert.Equal("Level +10", GameBoot.Get<TextMeshProUGUI>(strip, "miniUpgradeLevels").text);
        // After another tap takes the ship to level 13, the mini button offers 10 levels and the
        // mega button all 60 affordable ones.
        Assert.Equal("Level +60", GameBoot.Get<TextMeshProUGUI>(strip, "megaUpgradeLevels").text);
        strip.MegaUpgrade();
        // 13 + 60 = 73, and only the 1 spare gold is left.
        Assert.Equal(73, (int)ship.LevelData.CurrentLevel);
        Assert.True(Gold.Hidden < 2);
        Assert.True(ship.parts[3].sprRenderer.enabled);
        Assert.False(ship.parts[4].sprRenderer.enabled);
        // With the phases at 10, 25 and 50 passed, parts[3] shows but parts[4] doesn't; 1 + 73 ×
        // 2/100 = 2.46, times 8 gives 19.68, and the next milestone reads Lvl.100.
        Assert.Equal((1 + 73 * 2 / 100.0) * 8, ship.OtherMultiplier, 3);
        Assert.EndsWith("Lvl.100", GameBoot.Get<TextMeshProUGUI>(strip, "MilestoneText").text);
    }

    [Fact]
    public void FleetShipUnlocksFiresLevelsTakesPerksAndPromotes()
    {
        Play();
        // Quest dialogues are cleared first, so a pause can't block the fleet ship's first shots.
        Dismiss();
        FleetShip ship = FleetManager.Instance.Ships[0];
        FleetUpgradeStrip strip = ship.UIComponent;
        SetGold(49);
        strip.OnActionButtonPressed();
        Assert.Equal(FleetShipState.Locked, ship.CurrentState);
        Assert.False(ship.HasSpawned);
        // The unlock costs 50, so 49 gold buys nothing and leaves the ship locked and unspawned.
        Assert.Equal(49, (double)Gold.Hidden);

        SetGold(50);
        strip.OnActionButtonPressed();
        Assert.Equal(1, (int)ship.LevelData.CurrentLevel);
        Assert.True(ship.HasSpawned);
        Assert.Equal(0, (double)Gold.Hidden);
        // Once unlocked, the first fleet ship adds 5 to the fleet's DPS.
        Assert.Equal(5, FleetManager.Instance.EffectiveDPS);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<FleetProjectile>().Length > 0, 5f));

        // Two paid taps open the bulk buttons; mega stops at the promotion level, 200.
        SetGold(1e12);
        strip.OnActionButtonPressed();
        // These taps take the ship to level 3 before the mega upgrade.
        strip.OnActionButtonPressed();
        strip.MegaUpgrade();
        Assert.Equal(200, (int)ship.LevelData.CurrentLevel);
        // At level 200 the strip stops offering levels and moves to perks.
        Assert.Equal(FleetShipState.PerkUpgrade, ship.CurrentState);
        double before = Gold.Hidden;
        strip.OnActionButtonPressed();
        // The perk costs the level-10 upgrade (50 * 1.07^10) times 2.
        Assert.Equal(50 * Math.Pow(1.07, 10) * 2, before - Gold.Hidden, 1);
        Assert.Equal(1, Vars.FleetShipBonus[ship].DamageMultiplier.Value);
        // These two taps buy the second and third perks, leaving the fourth pending.
        for (int i = 1; i < 3; i++)
        {
            strip.OnActionButtonPressed();
        }
        // After a restart the pending perk costs what it cost before.
        double price = ship.NextMilestoneCost;
        SaveManager.Instance.SaveData();
        GameBoot.Restart();
        // The ship and the strip are fetched again, because Restart builds new instances.
        ship = FleetManager.Instance.Ships[0];
        strip = ship.UIComponent;
        before = Gold.Hidden;
        strip.OnActionButtonPressed();
        Assert.Equal(price, before - Gold.Hidden, 1);
        Assert.Equal(0.1f, Vars.FleetShipBonus[ship].AttackSpeed.Value, 4);
        Assert.Equal(0.1f, Vars.GoldDropMultiplier.Value, 4);
        Assert.Equal(1.1f, Vars.AllDamageMultiplier.Value, 4);
        // After the fourth perk the strip moves on to promotion.
        Assert.Equal(FleetShipState.Promotion, ship.CurrentState);

        before = Gold.Hidden;
        strip.OnActionButtonPressed();
        Assert.Equal(5000, before - Gold.Hidden, 1);
        Assert.Equal(1, (int)ship.LevelData.PromotionLevel);
        Assert.Equal(1, (int)ship.LevelData.CurrentLevel);
        // The 5000-gold promotion puts the ship back to level 1 in its normal state, with
        // promotion level 1.
        Assert.Equal(FleetShipState.Normal, ship.CurrentState);
        SaveManager.Instance.SaveData();
        Assert.Equal(1, SaveManager.Instance.WorkingGameData.Fleet[0].promotion);
        // Each of the four perks is saved at level 1.
        Assert.Equal(new[] { 1, 1, 1, 1 }, SaveManager.Instance.WorkingGameData.Fleet[0].perkLvl);

        // A captured ship's repair (30 to 90 s) counts down with the server clock; each server time
        // update on a return to the app keeps its end and never raises its cost.
        ship.Deactivate();
        Assert.Equal(FleetShipState.Deactivated, ship.CurrentState);
        DateTime start = TimeManager.Instance.ServerTime;
        float left = ship.RepairTimeLeft;
        int cost = ship.RepairCost;
        Assert.InRange(left, 30, 90);
        for (int i = 0; i < 4; i++)
        {
            // Each loop spends time away from the app and then returns to it; expected is the
            // starting repair time less the server seconds that have passed, allowing a second
            // either way.
            Host.Away(2f);
            Host.Run(0.5f);
            float expected = left - (float)(TimeManager.Instance.ServerTime - start).TotalSeconds;
            Assert.InRange(ship.RepairTimeLeft, expected - 1, expected + 1);
            Assert.True(ship.RepairCost <= cost);
        }
    }

    // The main ship adds a share of the fleet's DPS to its damage from its first phase (level 10) on.
    [Fact]
    public void FleetDpsFeedsTheMainShipFromItsFirstPhase()
    {
        PlayerShip main = Play();
        SetGold(1e6);
        // Each press unlocks one fleet ship; the first adds 5 DPS and the second 20, giving 25.
        FleetManager.Instance.Ships[0].UIComponent.OnActionButtonPressed();
        FleetManager.Instance.Ships[1].UIComponent.OnActionButtonPressed();
        Assert.Equal(25, FleetManager.Instance.EffectiveDPS);
        main.Upgrade(8);
        // Upgrade adds levels, so level 9 is still before the first phase and no fleet DPS is
        // added.
        Assert.Equal(0, main.FleetDPS);
        main.Upgrade(1);
        // At level 10 the main ship takes 2.5 of the fleet's 25, a tenth.
        Assert.Equal(2.5, main.FleetDPS, 4);
        // 1.2 is 1 + 10 × 2% from the level formula, and 2 is the multiplier after one phase, set
        // against the × 8 after three phases in the earlier test.
        Assert.Equal((main.LevelData.CurrentLevelDamage + 2.5) * 1.2 * 2, main.GetCurrentLevelDamage(), 3);
    }

    [Fact]
    public void AbilityUnlocksAtTheShipLevelThenWaitsOutItsCooldown()
    {
        PlayerShip ship = Play();
        Dismiss();
        Laser laser = AbilityManager.Instance.LaserAbility;
        SetGold(10000);
        laser.UpgradeStrip.OnActionButtonPressed();
        Assert.Equal(0, (int)laser.CurrentLevel);
        // At ship level 1 a press on the laser strip neither unlocks it nor takes gold.
        Assert.Equal(AbilityState.Locked, laser.CurrentAbilityState);

        // Level 1 + 9 = 10, which lets the laser unlock.
        ship.Upgrade(9);
        laser.UpgradeStrip.OnActionButtonPressed();
        laser.UpgradeStrip.OnActionButtonPressed();
        Assert.Equal(2, (int)laser.CurrentLevel);
        // The laser's unlock is free; level 2 costs 1000 * 2^1.
        Assert.Equal(8000, (double)Gold.Hidden);
        SetGold(3999);
        laser.UpgradeStrip.OnActionButtonPressed();
        Assert.Equal(2, (int)laser.CurrentLevel);
        // At that rate level 3 costs 1000 × 2^2 = 4000, one more than the 3999 held, so nothing is
        // bought.
        Assert.Equal(3999, (double)Gold.Hidden);

        // A 90% cooldown reduction leaves 30 s of the 300.
        Vars.AbilityCooldownReductionMultiplier.bonus = 0.9f;
        EnemyShipManager enemy = EnemyShipManager.Instance;
        // The wait is for a live enemy and an unpaused game, so the laser has a target when it
        // fires.
        Assert.True(RunUntil(() => enemy.EnemyShipObject.HasSpawned && enemy.CurrentHealth > 0 && !GameManager.Instance.IsPaused));
        int distance = enemy.LevelData.CurrentLevel;
        laser.ButtonPanel.TriggerAbility();
        Assert.Equal(AbilityState.Effect, laser.CurrentAbilityState);
        Assert.True(RunUntil(() => laser.CurrentAbilityState == AbilityState.Cooldown, 20f));
        // The laser's effect destroys the enemy, so the level moves on by one.
        Assert.Equal(distance + 1, (int)enemy.LevelData.CurrentLevel);
        Assert.Equal(30, (float)laser.CurrentCooldownTime, 3);
        laser.ButtonPanel.TriggerAbility();
        // A trigger during cooldown is ignored.
        Assert.Equal(AbilityState.Cooldown, laser.CurrentAbilityState);
        // The 30-second cooldown runs out within the 40-second limit.
        Assert.True(RunUntil(() => laser.CurrentAbilityState == AbilityState.Available, 40f));
    }

    [Fact]
    public void EachOtherAbilityActsOnceAndItsBonusEnds()
    {
        PlayerShip ship = Play();
        Dismiss();
        AbilityManager abilities = AbilityManager.Instance;
        SetGold(1e7);
        // Level 1 + 59 = 60, and the upgrade is ready before the five other abilities are
        // unlocked.
        ship.Upgrade(59);
        for (int i = 1; i < 6; i++)
        {
            abilities.Abilities[i].UpgradeStrip.OnActionButtonPressed();
        }
        // Unlocking abilities 1 to 5 took 375000 gold in all.
        Assert.Equal(1e7 - 375000, (double)Gold.Hidden);
        Dismiss();
        for (int i = 1; i < 6; i++)
        {
            abilities.Abilities[i].ButtonPanel.TriggerAbility();
        }
        Host.Run(0.5f);
        // Player projectiles are in flight half a second after the five triggers.
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PlayerProjectile>());
        Assert.Equal(1.5f, Vars.AllCriticalDamageMultiplier.Value, 4);
        Assert.Equal(1.2f, Vars.AllASMultiplier.Value, 4);
        Assert.Equal(0.12f, Vars.AllCriticalRate.Value, 4);
        Assert.Equal(1.2f, Vars.DamageToBossMultiplier.Value, 4);
        Assert.True(ship.IsDoubleAttackActive);

        // Each tap during the spirit bomb adds a reward (at least 1 gold), paid when the white-out comes.
        SpiritBomb bomb = abilities.SpiritBombAbility;
        double gold = Gold.Hidden;
        // The expected reward is ten taps' worth, read from the bomb's tapReward field before
        // tapping.
        double reward = 10 * GameBoot.Get<ObscuredDouble>(bomb, "tapReward");
        GameBoot.Tap(10);
        Assert.Equal(reward, (double)GameBoot.Get<ObscuredDouble>(bomb, "GoldToGive"));
        Assert.True(RunUntil(() => GameBoot.Get<ObscuredDouble>(bomb, "GoldToGive") == 0));
        // The wait ends when GoldToGive drops back to 0; gold is compared with at least, because
        // kills made in the meantime add gold too.
        Assert.True(Gold.Hidden >= gold + reward);

        // Once no ability is still in its effect, the bonuses above are back to these values and
        // double attack has ended.
        Assert.True(RunUntil(() => abilities.Abilities.TrueForAll(a => a.CurrentAbilityState != AbilityState.Effect)));
        Assert.Equal(0f, Vars.AllCriticalDamageMultiplier.Value, 4);
        Assert.Equal(1f, Vars.AllASMultiplier.Value, 4);
        Assert.Equal(0f, Vars.AllCriticalRate.Value, 4);
        Assert.Equal(1f, Vars.DamageToBossMultiplier.Value, 4);
        Assert.False(ship.IsDoubleAttackActive);
    }
}
