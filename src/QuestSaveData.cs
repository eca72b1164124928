/*
 * Quest save with separate lists for scripted and common quests; each entry holds an ID, an amount
 * against a target, a state and a done flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class QuestsSaveData
{
    public List<QuestSaveData> ScriptedQ;
    public List<QuestSaveData> CommonQ;
    public bool fightBtnShown;

    public QuestsSaveData()
    {
        ScriptedQ = new List<QuestSaveData>();
        CommonQ = new List<QuestSaveData>();
        fightBtnShown = false;
    }
}

[System.Serializable]
public class QuestSaveData
{
    public int ID;
    public double Amt;
    public double Target;
    public QuestState State;
    public bool Done;
}
