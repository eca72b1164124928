/*
 * Plays combat end to end: StartReturning boots a save at a chosen distance, optionally edited by
 * a lambda, GameBoot.Tap fires player taps, and Host.Run advances time so that shots land, enemies
 * die and rewards pay. The helpers tap until a distance is reached, click through the galaxy
 * dialogue, and take one daily boss fight to its reward popup. The expected numbers start from a
 * base enemy health of 37 and base gold of 5. The factors 1.536 for health and 1.418 for gold
 * scale those numbers up. Bosses carry eight times the health and ten times the gold.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    static EnemyShipManager Enemies => EnemyShipManager.Instance;
    /// <summary>
    /// The Hidden value of the gold currency, the one every gold check compares.
    /// </summary>
    static double Gold => CurrencyManager.Instance.Gold.Hidden;

    /// <summary>
    /// Taps two at a time until the distance reaches level, at most 150 rounds, then runs three
    /// seconds so that rewards and the next spawn finish; it does not fail by itself, so callers
    /// assert the distance.
    /// </summary>
    private static void TapUntilLevel(int level)
    {
        for (int i = 0; i < 150 && Enemies.LevelData.CurrentLevel < level; i++)
        {
            GameBoot.Tap(2);
        }
        Host.Run(3f);
    }

    // Taps the galaxy dialogue through, as its screen taps do.
    private static void ReadDialogue()
    {
        Assert.True(GalaxyDialogue.isShowing);
        for (int i = 0; i < 10 && GalaxyDialogue.isShowing; i++)
        {
            PopUpManager.Instance.galaxyDialogue.ShowNext();
            Host.Run(1f);
        }
        Host.Run(3f);
    }

    [Fact]
    public void TapsHitTheEnemyByTheDamageFormulaAndItsKillPaysGoldAndBringsTheNext()
    {
        GameBoot.StartReturning(3);
        // At distance 3 the enemy has 37 health.
        Assert.Equal(37, (double)Enemies.CurrentHealth);
        // A pooled shot, last fired with 5 damage, fired again under 1 damage (a volley's other muzzles) is burnt:
        // it hits nothing and goes back to the pool.
        PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["Projectiles_Player"];
        Transform prefab = GameBoot.Get<GameObject[]>(GameManager.Instance.PlayerShipObject, "turretProjectilePrefabs")[0].transform;
        Transform shot = pool.Spawn(prefab, new Vector3(100, 100, 0), Quaternion.identity);
        shot.GetComponent<PlayerProjectile>().Spawn(5, false);
        shot.GetComponent<PlayerProjectile>().DeactivateAndDespawn();
        // The pool hands back the same Transform, now placed on the enemy; fired at 0.5 damage it
        // is burnt, so the enemy keeps 37 and the shot is no longer spawned.
        Assert.Same(shot, pool.Spawn(prefab, Enemies.EnemyShipObject.transform.position, Quaternion.identity));
        shot.GetComponent<PlayerProjectile>().Spawn(0.5, false);
        Host.Run(4f);
        Assert.Equal(37, (double)Enemies.CurrentHealth);
        Assert.False(pool.IsSpawned(shot));
        // Single taps until the first hit lands, at most 20.
        for (int i = 0; i < 20 && Enemies.CurrentHealth == 37; i++)
        {
            GameBoot.Tap();
        }
        // BaseDamage 10 x (1 + ship level 1 x 2 %); a critical hit (x2) is capped at the swarm unit's 37 / 3.
        Assert.Contains(Math.Round(37 - Enemies.CurrentHealth, 3), new[] { 10.2, 12.333 });

        TapUntilLevel(4);
        Assert.Equal(4, (int)Enemies.LevelData.CurrentLevel);
        // One kill pays exactly 5, checked to six places.
        Assert.Equal(5, Gold, 6); // max(1, 1.418^0 x 5) x 1
        Assert.Equal(EnemyType.Normal, Enemies.CurrentEnemyType);
        Assert.True(Enemies.EnemyShipObject.HasSpawned);
        Assert.Equal(37, (double)Enemies.CurrentHealth);

        // Idle against a regular enemy, the shield stays at or above 75 % of its maximum.
        PlayerHealthInfo shield = GameManager.Instance.PlayerShipObject.HealthData;
        // Checked every second for a minute, so any dip below 75 % fails the test.
        for (int i = 0; i < 60; i++)
        {
            Host.Run(1f);
            Assert.True(shield.CurrentHealth >= shield.MaximumHealth * 0.75);
        }
    }

    [Fact]
    public void FleetShipAndDroneEachKillEnemiesWithoutTaps()
    {
        // Runs twice, once owning the first fleet ship at level 1 and once with ads removed, which
        // the test name pairs with the drone; without taps, 20 seconds must bring at least one
        // kill and 5 gold.
        foreach (Action<GameData> owned in new Action<GameData>[] { g => g.Fleet[0].lvl = 1, g => g.GameSave.adsRemoved = true })
        {
            GameBoot.StartReturning(3, owned);
            Host.Run(20f);
            Assert.True(Enemies.LevelData.CurrentLevel >= 4);
            Assert.True(Gold >= 5);
        }
    }

    [Fact]
    public void EveryTenthLevelIsABossAndTheGalaxysLastBossWarpsToSectorTwo()
    {
        GameBoot.StartReturning(9, g => g.Player.lvl = 30);
        TapUntilLevel(10);
        Assert.Equal(EnemyType.MiniBoss, Enemies.CurrentEnemyType);
        // Distance 10 is a mini boss with 37 x 8 = 296 health.
        Assert.Equal(37 * 8, (double)Enemies.CurrentHealth, 6);
        double gold = Gold;
        TapUntilLevel(11);
        Assert.Equal(50, Gold - gold, 6); // 5 x boss gold x10
        ReadDialogue(); // sector 1's intro comes after its first boss
        Assert.False(Enemies.IsBossEnemy);

        TapUntilLevel(20);
        Assert.Equal(EnemyType.MegaBoss, Enemies.CurrentEnemyType);
        ReadDialogue(); // the mega boss's entry
        // 37 x 1.536 x 8 = 454.656, checked to six places.
        Assert.Equal(37 * 1.536 * 8, (double)Enemies.CurrentHealth, 6);
        gold = Gold;
        TapUntilLevel(21);
        // 5 x 1.418 x 10 = 70.9, paid as 71.
        Assert.Equal(Math.Round(5 * 1.418 * 10), Gold - gold, 6); // the balance keeps whole units below 1000
        ReadDialogue(); // victory, then the warp and the star map
        Host.Run(10f);
        Assert.True(UIManager.Instance.starMapHandler.gameObject.activeSelf);
        UIManager.Instance.starMapHandler.Hide();
        Host.Run(2f);
        ReadDialogue(); // sector 2's intro on the map's close, then the next enemy

        // After the warp the sector, the highest galaxy and the loaded sector all read 2, and only
        // sector 2's bundles stay loaded.
        Assert.Equal(2, Enemies.LevelData.SectorLevel);
        Assert.Equal(2, Enemies.HighestGalaxyReached);
        Assert.Equal(2, GameBoot.Get<int>(SectorLoader.Instance, "currentLoadedSector"));
        Assert.True(BundleManager.Instance.IsLoaded("sector2") && BundleManager.Instance.IsLoaded("bg2"));
        Assert.False(BundleManager.Instance.IsLoaded("sector1") || BundleManager.Instance.IsLoaded("bg1"));
        Assert.False(Enemies.IsBossEnemy);
        // 37 x 1.536 x 1.536 = 87.293952.
        Assert.Equal(37 * 1.536 * 1.536, (double)Enemies.CurrentHealth, 6);
        Assert.False(GameManager.Instance.IsPaused);
    }

    [Fact]
    public void BossShotsDrainTheShieldAtZeroItEscapesAndTheBossButtonTogglesTheFight()
    {
        // Distance 10 puts a mini boss in front; 30 idle seconds bring the shield down to between
        // 1 and 95.
        GameBoot.StartReturning(10);
        PlayerHealthInfo shield = GameManager.Instance.PlayerShipObject.HealthData;
        Host.Run(30f);
        Assert.InRange((double)shield.CurrentHealth, 1, 95);
        for (int i = 0; i < 120 && Enemies.CurrentEnemyType == EnemyType.MiniBoss; i++)
        {
            Host.Run(1f);
            // Each second, isCritical must match a shield at or below 20.
            Assert.Equal(shield.CurrentHealth <= 20, ShieldController.isCritical);
        }
        // When the shield empties the ship escapes: the next enemy is not a boss, the distance
        // stays 10, the boss button is enabled and the shield is full at 100.
        Host.Run(3f);
        Assert.False(Enemies.IsBossEnemy); // a normal or golden enemy
        Assert.True(Enemies.AvoidingBoss);
        Assert.Equal(10, (int)Enemies.LevelData.CurrentLevel);
        Assert.True(UIManager.Instance.topPanel.BossButton.interactable);
        Assert.Equal(100, (double)shield.CurrentHealth);

        GameBoot.Get<TechHelpWindow>(PopUpManager.Instance, "fightHelp").Hide(); // the first FIGHT button's help
        Host.Run(1f);
        // Taps until any gold arrives, at most 50 rounds; the farmed kill pays but does not move
        // the distance.
        for (int i = 0; i < 50 && Gold == 0; i++)
        {
            GameBoot.Tap(2);
        }
        Host.Run(3f);
        Assert.True(Gold >= 5); // a farmed kill pays, and the level repeats
        Assert.Equal(10, (int)Enemies.LevelData.CurrentLevel);

        // The boss button brings the mini boss back with its full 296; a second press avoids it
        // again.
        UIManager.Instance.topPanel.BossButtonPressed();
        Host.Run(4f);
        Assert.Equal(EnemyType.MiniBoss, Enemies.CurrentEnemyType);
        Assert.False(Enemies.AvoidingBoss);
        Assert.Equal(37 * 8, (double)Enemies.CurrentHealth, 6);
        UIManager.Instance.topPanel.BossButtonPressed();
        Host.Run(4f);
        Assert.False(Enemies.IsBossEnemy);
        Assert.True(Enemies.AvoidingBoss);
    }

    /// <summary>
    /// Whether the missions window's fight button is enabled, the sign that a daily boss fight is
    /// open.
    /// </summary>
    private static bool FightButton => GameBoot.Get<Button>(QuestManager.Instance.missionsWindow, "fightBtn").interactable;

    // The fight button's SwitchDailyBoss, a kill, and the reward popup's button (YES doubles by video).
    private static void FightDailyBoss(bool yes)
    {
        // While the daily boss is fought, the fight button is disabled.
        Enemies.SwitchDailyBoss(true);
        Host.Run(4f);
        Assert.Equal(EnemyType.DailyBoss, Enemies.CurrentEnemyType);
        Assert.False(FightButton);
        GameBoot.Tap(3);
        Host.Run(3f);
        // The reward popup is the single TwoButtonPopup whose object name starts with twoButton;
        // the primary button answers YES.
        TwoButtonPopup popup = UnityEngine.Object.FindObjectsOfType<TwoButtonPopup>().Single(p => p.name.StartsWith("twoButton"));
        if (yes) popup.PrimaryButtonTrigger(); else popup.SecondaryButtonTrigger();
        Host.Run(3f);
    }

    [Fact]
    public void DailyBossKillPaysTheStreakDaysRewardAndMovesTheStreak()
    {
        DateTime today = DateTime.UtcNow.Date;
        // A two-day streak with a kill yesterday continues, so this kill pays the third day's
        // reward and the count becomes 3.
        GameBoot.StartReturning(25, g => { g.Player.lvl = 30; g.GameSave.DBosses = 2; g.GameSave.LastDBossTime = today.AddDays(-1).ToString(); });
        Assert.True(FightButton);
        FightDailyBoss(false);
        Assert.Equal(200, Gold, 6); // dailyRewards[2]: 200 gold
        Assert.Equal(3, (int)Enemies.NumberOfDaysInARow);
        Assert.False(Enemies.IsBossEnemy);
        SaveManager.Instance.SaveData();
        Assert.Equal(3, SaveManager.Instance.WorkingGameData.GameSave.DBosses);
        // The saved time is today's date, read back with the current culture.
        Assert.Equal(today, DateTime.Parse(SaveManager.Instance.WorkingGameData.GameSave.LastDBossTime));
        GameBoot.Restart(14f);
        Assert.False(FightButton); // once a day
    }

    [Fact]
    public void DailyBossStreakRestartsAfterAMissedDayAndNeedsTheDistance()
    {
        // A last kill three days ago breaks the streak: the count reads 0 and the kill pays day
        // one's reward.
        GameBoot.StartReturning(25, g => { g.Player.lvl = 30; g.GameSave.DBosses = 4; g.GameSave.LastDBossTime = DateTime.UtcNow.Date.AddDays(-3).ToString(); });
        Assert.Equal(0, (int)Enemies.NumberOfDaysInARow);
        FightDailyBoss(true);
        Assert.Equal(200, Gold, 6); // dailyRewards[0]: 100 gold, doubled
        Assert.Equal(1, (int)Enemies.NumberOfDaysInARow);

        // At distance 20 the fight is not offered, though yesterday's kill would keep the streak;
        // distance 25 is enough.
        GameBoot.StartReturning(20, g => g.GameSave.LastDBossTime = DateTime.UtcNow.Date.AddDays(-1).ToString());
        Assert.False(FightButton);
    }
}
