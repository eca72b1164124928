/*
 * Scripted galaxy quest that readies when the galaxy level sits one below target and discards once
 * target is reached. On readying, it waits for the bottom panel and points at the shop button.
 */
using UnityEngine;

public class SQ_ReachGalaxy5 : Q_UnlockGalaxy
{
	protected override void CheckForActivation()
	{
		base.CheckForActivation();
		
		if (Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel >= target)
		{
			SetState(QuestState.Discarded);
		}
		//handle special condition to re-trigger this quest, from having a lower level save game, getting stuck on completion
		else if (Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel >= target - 1)
		{
			ReadyQuest();
		}
		else
		{
			Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += GalaxyUnlock;
		}
	}

	private void GalaxyUnlock()
	{
		// Only equality counts: with target 5, the unlock that lands on galaxy 4 readies the
		// quest; unlocks to other levels keep listening.
		if (Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel == target - 1)
		{
			Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent -= GalaxyUnlock;
			ReadyQuest();
		}
	}
	
	private void ReadyQuest()
	{
		SetState (QuestState.Intro);
		// Here the bottom-panel wait starts on readying, not in StartQuest.
		StartCoroutine(WaitForBottomPanel());
	}

	protected override void HandleUIPointer()
	{
		Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.shopBtn, false);
	}
}
