/*
 * Scripted main-ship level quest that readies when the player ship reaches level 50. It does so
 * after the LevelUpMainShip scripted quest completes, or at once if the ship is already at 50 or
 * higher. A level above target discards it.
 */
using UnityEngine;

public class SQ_LevelUpShip4 : Q_LevelMainShip
{
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		//check for premature scriptable quest triggers
		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel > target)
		{
			SetState(QuestState.Discarded);
		}
		else if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= 50)
		{
			CheckLevel();
		}
		else
		{
			QuestBase.OnQuestCompleted += QuestDone;
		}
	}

	private void QuestDone(QuestBase quest)
	{
		if (quest.questData.QuestID != ((int)ScriptedQuestID.ScriptedQuestLevelUpMainShip)) return;
		QuestBase.OnQuestCompleted -= QuestDone;
		CheckLevel();
	}

	private void CheckLevel()
	{
		// The handler subscribes and then tests at once. A ship at level 48 stays subscribed until
		// a level change brings it to 50.
		Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent += OnLevelChange;
		OnLevelChange();
	}

	private void OnLevelChange()
	{
		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= 50)
		{
			ReadyQuest();
			Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent -= OnLevelChange;
		}
	}

	private void ReadyQuest()
	{
		SetState (QuestState.Intro);
	}
}
