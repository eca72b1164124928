/*
 * Builds the achievement list and its UI strips, and copies achievement progress to and from the
 * save data. Init makes one repeatable achievement bound to a strip already in the scene, then one
 * achievement per AchievementType below COUNT, skipping three types, each with a newly
 * instantiated strip under the panel parent. Load and Save walk the same type indices with the
 * same three skips. They add a new save entry when the save list is too short, and match save
 * entries to achievements by their Type. Init has to run first, since Load and Save look
 * achievements up in the list it builds.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class AchievementManager : Singleton<AchievementManager>, ISaveable
{
    public AchievementConfig Config;
    public SpaceTitanAchievement RepeatableAchievement;
    public List<SpaceTitanAchievement> Achievements;
    public AchievementStrip RepeatableAchievementStrip;

    [SerializeField]
    private Transform achievementUIPanelParent;
    [SerializeField]
    private AchievementStrip achievementStripPrefab;
    public Sprite emptyStar;
    public Sprite filledStar;

    /// <summary>
    /// Red if any listed achievement's strip is Red, otherwise None. The repeatable achievement is
    /// not in Achievements, so it never counts here.
    /// </summary>
    public Notif.AlretType NotifState
    {
        get
        {
            int count = Achievements.Count;
            for (int index = 0; index < count; index++)
            {
                if (Achievements[index].uiStrip.currentNotifState == Notif.AlretType.Red)
                    return Notif.AlretType.Red;
            }
            return Notif.AlretType.None;
        }
    }

    public void Init()
    {
        // The repeatable achievement takes its name, type and milestones from its own config entry
        // and starts at level and progress zero until Load restores them.
        RepeatableAchievement = new SpaceTitanAchievement();
        RepeatableAchievement.Name = Config.RepeatedAchievement.Name;
        RepeatableAchievement.Type = Config.RepeatedAchievement.Type;
        RepeatableAchievement.Milestones = Config.RepeatedAchievement.Milestones;
        RepeatableAchievement.Level = 0;
        RepeatableAchievement.Progress = 0;
        RepeatableAchievementStrip.SetValues(RepeatableAchievement);
        RepeatableAchievement.uiStrip = RepeatableAchievementStrip;
        Achievements = new List<SpaceTitanAchievement>();
        // Config.Achievements is indexed by the type's numeric value, so its entries must follow
        // the enum order, including entries for the skipped types.
        for (int index = 0; index < (int)AchievementType.COUNT; index++)
        {
            if (index == (int)AchievementType.ClickUntilOvercharge ||
                index == (int)AchievementType.PrestigeTimes ||
                index == (int)AchievementType.FireMissileSalvoTimes)
                continue;
            SpaceTitanAchievement newAch = new SpaceTitanAchievement();
            newAch.Name = Config.Achievements[index].Name;
            newAch.Type = (AchievementType)index;
            newAch.Milestones = Config.Achievements[index].Milestones;
            newAch.Level = 0;
            newAch.Progress = 0;
            Achievements.Add(newAch);
            // SetParent keeps the world transform by default, which can leave a changed local
            // scale; resetting the scale to one keeps every strip at the prefab's size.
            AchievementStrip newStrip = Instantiate(achievementStripPrefab);
            newStrip.transform.SetParent(achievementUIPanelParent);
            newStrip.transform.localScale = Vector3.one;
            newStrip.SetValues(newAch);
            newAch.uiStrip = newStrip;
        }
    }

    public void Load()
    {
        for (int index = 0; index < (int)AchievementType.COUNT; index++)
        {
            if (index == (int)AchievementType.ClickUntilOvercharge ||
                index == (int)AchievementType.PrestigeTimes ||
                index == (int)AchievementType.FireMissileSalvoTimes)
                continue;

            // Saves made before a type existed have fewer entries, so a new entry constructed with
            // the type index is appended before it is read.
            if (index >= Singleton<SaveManager>.Instance.WorkingGameData.Achievement.Count)
            {
                Singleton<SaveManager>.Instance.WorkingGameData.Achievement.Add(new AchievementSaveData(index));
            }

            AchievementSaveData dataToLoad = Singleton<SaveManager>.Instance.WorkingGameData.Achievement[index];
            // The lookup is by the saved Type, not by list position, because the skipped types
            // leave Achievements shorter than the enum.
            SpaceTitanAchievement target = Achievements.Find(item => item.Type == dataToLoad.Type);
            target.Level = dataToLoad.lvl;
            target.Progress = dataToLoad.Progress;
            target.completed = dataToLoad.done;
            // Init on each achievement runs only after its level, progress and completed flag have
            // been restored.
            target.Init();
        }

        RepeatableAchievement.Level = Singleton<SaveManager>.Instance.WorkingGameData.RepeatedAch.lvl;
        RepeatableAchievement.Progress = Singleton<SaveManager>.Instance.WorkingGameData.RepeatedAch.Progress;
        RepeatableAchievement.completed = Singleton<SaveManager>.Instance.WorkingGameData.RepeatedAch.done;
        RepeatableAchievement.Init();
    }

    public void Save()
    {
        for (int index = 0; index < (int)AchievementType.COUNT; index++)
        {
            if (index == (int)AchievementType.ClickUntilOvercharge ||
                index == (int)AchievementType.PrestigeTimes ||
                index == (int)AchievementType.FireMissileSalvoTimes)
                continue;

            if (index >= Singleton<SaveManager>.Instance.WorkingGameData.Achievement.Count)
            {
                AchievementSaveData newData = new AchievementSaveData(index);
                Singleton<SaveManager>.Instance.WorkingGameData.Achievement.Add(newData);
            }

            AchievementSaveData dataToSave = Singleton<SaveManager>.Instance.WorkingGameData.Achievement[index];
            SpaceTitanAchievement target = Achievements.Find(item => item.Type == dataToSave.Type);
            dataToSave.lvl = target.Level;
            dataToSave.Progress = target.Progress;
            dataToSave.done = target.completed;
        }
        Singleton<SaveManager>.Instance.WorkingGameData.RepeatedAch.lvl = RepeatableAchievement.Level;
        Singleton<SaveManager>.Instance.WorkingGameData.RepeatedAch.Progress = RepeatableAchievement.Progress;
    }

    public void ShowAchievementUI()
    {
        // Opens the platform's achievement screen through Unity's Social API; it does not use the
        // local list.
        Social.ShowAchievementsUI();
    }
}
