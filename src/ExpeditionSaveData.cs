/*
 * Per-expedition save entries and their container; each entry starts Locked with capID -1 and a
 * StartTime stored through DateTime.ToBinary, which DateTime.FromBinary reads back.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ExpeditionSaveData
{
    public int id;
    public ExpeditionState State;
    public int capID;
    public long StartTime;

    public ExpeditionSaveData(int index)
    {
        id = index;
        State = ExpeditionState.Locked;
        capID = -1;
        StartTime = DateTime.MinValue.ToBinary();
    }
}

[Serializable]
public class OverallExpeditionSaveData
{
    public List<ExpeditionSaveData> Expeditions;

    public OverallExpeditionSaveData()
    {
        Expeditions = new List<ExpeditionSaveData>();
    }
}
