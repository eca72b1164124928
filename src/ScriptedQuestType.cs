/// <summary>
/// Each value is the QuestID of its scripted quest, since QuestManager compares the two.
/// </summary>
public enum ScriptedQuestType
{
	Tap = 1,
	LevelUpMainShip = 3,
	UnlockFirstFleet = 5,
	LevelUpFirstFleet1 = 6,
	LevelUpFirstFleet2 = 7,
	FleetInfo = 8,
	ModuleUnlock = 9,
	UnlockSecondFleet = 10,
	UnlockLaser = 14,
	PerformResearch = 19
}
