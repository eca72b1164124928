/*
 * Scripted main-ship level quest that readies once the LevelUpFirstFleet1 scripted quest is
 * complete, unless the ship level already exceeds target. It delays its own completion by five
 * seconds.
 */
using UnityEngine;

using DG.Tweening;

public class SQ_LevelUpShip3 : Q_LevelMainShip
{	
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		//check for premature scriptable quest triggers
		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel > target)
		{
			SetState(QuestState.Discarded);
		}
		else if (Singleton<QuestManager>.Instance.isScriptedQuestComplete (ScriptedQuestType.LevelUpFirstFleet1))
		{
			ReadyQuest();
		}
		else
		{
			QuestBase.OnQuestCompleted += QuestDone;
		}
	}

	private void QuestDone(QuestBase quest)
	{
		if (quest.questData.QuestID != ((int)ScriptedQuestID.ScriptedQuestLevelUpFleet1)) return;
		QuestBase.OnQuestCompleted -= QuestDone;

		ReadyQuest();
	}

	private void ReadyQuest()
	{
		SetState (QuestState.Intro);
	}

	/// <summary>
	/// Replaces the base trigger. While the quest is Active and progress has reached target,
	/// completion is scheduled through a 5-second DOTween delayed call instead of happening now.
	/// Below target, nothing happens here.
	/// </summary>
	protected override void QuestTrigger()
	{
		if (_currentState != QuestState.Active) return;
		if (_currentProgress >= target) //only delay the completion if this check is right on the tail end
		{
			DOVirtual.DelayedCall(5f, DelayedComplete);
		}
	}

	private void DelayedComplete()
	{
		SetState (QuestState.Completed);
	}
}
