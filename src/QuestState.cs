using System;

/// <summary>
/// Saved in QuestSaveData as a number; the order follows QuestBase's state machine, None first as
/// the state before SetParams.
/// </summary>
[Serializable]
public enum QuestState
{
	None,
	Locked,
	Listening,
	Intro,
	Active,
	Completed,
	Discarded
}
