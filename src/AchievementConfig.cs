/*
 * Asset listing achievements and one separately held repeated achievement. Each achievement has a
 * type and a list of milestones. Each milestone carries a description, a target, a reward and
 * separate general and iOS IDs.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementConfig : ScriptableObject
{
    public AchievementData RepeatedAchievement;
    public List<AchievementData> Achievements;
}


[System.Serializable]
public class AchievementData
{
    public string Name;
    public AchievementType Type;
    public List<AchievementMilestone> Milestones;
}

[System.Serializable]
public class AchievementMilestone
{
    public string Description;
    public string ID;
    public string ios_ID;
    public double Target;
    public int Reward;
}
