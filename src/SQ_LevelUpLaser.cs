/*
 * Scripted quest that readies an ability level-up prompt. It waits for the UnlockLaser scripted
 * quest to complete and for visible gold to strictly exceed the ability's upgrade cost. An ability
 * above target discards the quest.
 */
using UnityEngine;

public class SQ_LevelUpLaser : Q_LevelAbility
{
	
	protected override void CheckForActivation()
	{
		base.CheckForActivation ();
		
		//check for premature scriptable quest triggers
		if (AbilityToCheck.CurrentLevel > target)
		{
			SetState(QuestState.Discarded);
		}
		else if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockLaser))
		{
			// The comparison is strict: 300 gold against a 300 cost does not ready the quest,
			// which keeps listening for gold changes.
			if (Singleton<CurrencyManager>.Instance.Gold.Visual > AbilityToCheck.UpgradeCost)
			{
				ReadyQuest();
			}
			else
			{
				Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
			}
		}
		else
		{
			QuestBase.OnQuestCompleted += QuestDone;
		}
	}

	private void QuestDone(QuestBase quest)
	{
		// Completions of other quests return early and leave this handler subscribed.
		if (quest.questData.QuestID != ((int)ScriptedQuestID.UnlockLaser)) return;
		QuestBase.OnQuestCompleted -= QuestDone;

		if (Singleton<CurrencyManager>.Instance.Gold.Visual > AbilityToCheck.UpgradeCost)
		{
			ReadyQuest();
		}
		else
		{
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
		}
	}

	private void GoldChanged()
	{
		if (Singleton<CurrencyManager>.Instance.Gold.Visual > AbilityToCheck.UpgradeCost)
		{
			// The handler is removed before SetState, so it is already gone when the state change
			// runs.
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= GoldChanged;
			ReadyQuest();
		}
	}
	
	private void ReadyQuest()
	{
		SetState (QuestState.Intro);
	}
}
