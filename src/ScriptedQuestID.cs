/// <summary>
/// QuestIDs the scripted quests wait for, with the same values as ScriptedQuestType.
/// </summary>
public enum ScriptedQuestID
{
	ScriptedQuestLevelUpMainShip = 3,
	ScriptedQuestLevelUpFleet1 = 6,
	UnlockLaser = 14
}
