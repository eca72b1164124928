/*
 * Quest asset split into a scripted list and a common list. Each QuestData holds an ID, quest
 * type, target type (default None), icon and texts, a numeric target, reward type and amount, a
 * star count, an assignee icon, and NPC entry and exit message arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class QuestConfig : ScriptableObject
{
    public List<QuestData> _scriptedQuests;
    public List<QuestData> _commonQuests;
}


[System.Serializable]
public class QuestData
{
    public int QuestID;
    public QuestType questType;
    public QuestTargetType targetType = QuestTargetType.None;
    public bool isDirect;
    public Sprite questIcon;
    public string questTitle;
    public string description;
    public string short_description;
    public double target;

    public RewardType rewardType;
    public double rewardAmount;
    public int stars;

    public Sprite assigneeIcon;

    public NPC[] entryMessages;
    public NPC[] exitMessages;
}
