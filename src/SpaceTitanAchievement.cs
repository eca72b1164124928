/*
 * Tracks one achievement's progress through an ordered list of milestones. Init subscribes a
 * handler to the game event that matches Type, and each handler adds to Progress by a
 * type-specific rule. CheckProgress unlocks the current milestone once Progress reaches its
 * target, updating the UI strip, analytics and Google Play Games. ClaimReward spawns the milestone
 * reward through CrystalSpawner and advances Level, whose setter loads the next target;
 * LoyalAdViewer instead restarts at level 0 with no progress. target is assigned only in the Level
 * setter, so Level must be set before progress is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using static EnemyShipManager;
using static FleetManager;

[Serializable]
public class SpaceTitanAchievement {

    public string Name;
    public AchievementType Type;
    public List<AchievementMilestone> Milestones;
    public AchievementStrip uiStrip;

    private ObscuredInt _level;
    public ObscuredInt Level
    {
        get { return _level; }
        set
        {
            // When the new level is past the last milestone (value equals Milestones.Count),
            // target and completed keep their previous values.
            _level = value;
            if (_level < Milestones.Count)
            {
                target = Milestones[_level].Target;
                completed = false;
            }
                
        }
    }
    /// <summary>
    /// Progress accumulates across milestones and is not reset on claim, except for LoyalAdViewer.
    /// </summary>
    public ObscuredDouble Progress;
    private ObscuredDouble target;

    public bool completed;

    public void Init()
    {
        switch (Type)
        {
            case AchievementType.BossKiller:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.GoldCollector:
                Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent += DoubleAchievementTrigger;
                break;
            case AchievementType.LightYearTraveller:
                Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += IntAchievementTrigger;
                break;
            // ModuleAdder gets no subscription, so no event raises its Progress from this class.
            case AchievementType.ModuleAdder:
                break;
            case AchievementType.EnemyKiller:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.Tapper:
                Singleton<InputHandler>.Instance.OnScreenTappedEvent += VectorAchievementTrigger;
                break;
            case AchievementType.QTETapper:
                Singleton<QTEManager>.Instance.OnQTECollectedEvent += AchievementTrigger;
                break;
            case AchievementType.AlliedShipUnlocker:
                Singleton<FleetManager>.Instance.OnUnlockShipEvent += AchievementTrigger;
                break;
            case AchievementType.AlliedShipUpgradeUnlocker:
                Singleton<FleetManager>.Instance.OnUnlockShipUpgradeEvent += AchievementTrigger;
                break;
            case AchievementType.GoldCarrierSlayer:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.DailyBossSlayer:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.CriticalHitDealer:
                Singleton<EnemyShipManager>.Instance.OnCriticalHitEvent += AchievementTrigger;
                break;
            case AchievementType.LoyalAdViewer:
                Singleton<AdsManager>.Instance.AdShownSuccessEvent += AchievementTrigger;
                break;
            case AchievementType.Researcher:
                Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent += AchievementTrigger;
                break;
            case AchievementType.TechnologyOwner:
                // Technology exposes a static event, so it is subscribed through the type rather
                // than a singleton instance.
                Technology.TechResearchedEvent += AchievementTrigger;
                break;
            case AchievementType.DataCollector:
                Singleton<CurrencyManager>.Instance.Data.OnCurrencyEarnedEvent += DoubleAchievementTrigger;
                break;
        }

        // A milestone that is already unlocked only refreshes its strip; otherwise progress
        // restored before Init is checked at once, so a stored value past the target unlocks
        // immediately.
        if (completed)
            uiStrip.UpdateValues();
        else
            CheckProgress();
    }

    private void VectorAchievementTrigger(Vector3 tapPos)
    {
        switch (Type)
        {
            case AchievementType.Tapper:
                Progress = Progress + 1;
                break;
        }

        CheckProgress();
    }
    private void IntAchievementTrigger(int amount)
    {
        switch (Type)
        {
            case AchievementType.LightYearTraveller:
                Progress = Progress + amount;
                break;
            case AchievementType.TechnologyOwner:
                // TechnologyOwner replaces Progress with the reported amount instead of adding to
                // it.
                Progress = amount;
                break;
        }
        CheckProgress();
    }

    private void AchievementTrigger()
    {
        switch (Type)
        {
            case AchievementType.ModuleAdder:
            case AchievementType.EnemyKiller:
            case AchievementType.Tapper:
            case AchievementType.QTETapper:
            case AchievementType.AlliedShipUnlocker:
            case AchievementType.AlliedShipUpgradeUnlocker:
            case AchievementType.CriticalHitDealer:
            case AchievementType.Researcher:
            case AchievementType.TechnologyOwner:
            case AchievementType.LoyalAdViewer:
                Progress = Progress + 1;
                break;
            case AchievementType.GoldCarrierSlayer:
                // Kill events are filtered by the enemy type that is current when the event fires;
                // only golden enemies count.
                if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy)
                    Progress = Progress + 1;
                break;
            case AchievementType.DailyBossSlayer:
                if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.DailyBoss)
                    Progress = Progress + 1;
                break;
            case AchievementType.BossKiller:
                // BossKiller counts mini, mega and daily bosses; other enemy types add nothing.
                switch (Singleton<EnemyShipManager>.Instance.CurrentEnemyType)
                {
                    case EnemyType.MiniBoss:
                    case EnemyType.MegaBoss:
                    case EnemyType.DailyBoss:
                        Progress = Progress + 1;
                        break;
                }
                break;
        }

        CheckProgress();
    }

    private void DoubleAchievementTrigger(double amount)
    {
        switch (Type)
        {
            case AchievementType.GoldCollector:
                Progress = Progress + amount;
                break;
            case AchievementType.DataCollector:
                // Data amounts are truncated to whole units before adding, while gold is added as
                // is; for example, 2.7 adds 2 for data and 2.7 for gold.
                Progress = Progress + (int) amount;
                break;
        }
        CheckProgress();
    }

    private void CheckProgress()
    {
        // Level equal to Milestones.Count means every milestone has been claimed, so nothing more
        // can unlock.
        if (Level == Milestones.Count)
            return;

        // The completed flag makes each milestone unlock once; the Level setter clears it when
        // moving to the next milestone.
        if (!completed && Progress >= target)
            SetUnlocked();
    }

    private void SetUnlocked()
    {
        uiStrip.SetUnlocked();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AchievementEvent:Ach_" + Type.ToString() + ":Level_" + _level + ":Unlocked");
        completed = true;
        // LoyalAdViewer unlocks are shown only locally and never sent to Play Games; the bound
        // check keeps the milestone index in range.
        if (Type != AchievementType.LoyalAdViewer && _level < Milestones.Count)
        {
            PlayGamesPlatform.Instance.UnlockAchievement(Milestones[_level].ID, null);
        }
            
    }

    public void ClaimReward(Vector3 buttonPosition)
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AchievementEvent:Ach_" + Type.ToString() + ":Level_" + _level + ":Claimed");
        // The reward is read using the level before it advances.
        Singleton<CrystalSpawner>.Instance.ExplodeFromPosition(Milestones[Level].Reward, buttonPosition, Singleton<UIManager>.Instance.menuWindow.achievementsWindow.crystaTargetPosiion, 4);
        if (Type == AchievementType.LoyalAdViewer)
        {
            Progress = 0;
            Level = 0;
        }
        else
        {
            Level++;
        }
        // Rechecking after advancing lets stored progress unlock the next milestone at once; with
        // targets 10 and 50 and Progress 60, claiming the first milestone immediately unlocks the
        // second.
        CheckProgress();
    }
}
