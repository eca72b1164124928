/*
 * Scripted quest for the second main-ship level-up. A player ship above level 2 discards it.
 * Otherwise it waits for the LevelUpMainShip scripted quest to complete, then for visible gold to
 * reach the next upgrade cost, and then enters Intro. Quest completion and gold changes are each
 * watched through events that the handlers remove once satisfied. After starting, it waits for the
 * bottom panel and points at the Ship tab or at the ship's action button.
 */
using UnityEngine;

public class SQ_LevelUpShip2 : Q_LevelMainShip
{
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel > 2)
		{
			SetState(QuestState.Discarded);
		}
		else if (Singleton<QuestManager>.Instance.isScriptedQuestComplete (ScriptedQuestType.LevelUpMainShip))
		{
			CheckGold();
		}
		else
		{
			QuestBase.OnQuestCompleted += QuestDone;
		}
	}

	private void QuestDone(QuestBase quest)
	{
		// The completion event is shared, so only ScriptedQuestLevelUpMainShip moves this quest
		// on; any other quest returns here.
		if (quest.questData.QuestID != ((int)ScriptedQuestID.ScriptedQuestLevelUpMainShip)) return;
		QuestBase.OnQuestCompleted -= QuestDone;
		CheckGold();
	}

	private void CheckGold()
	{
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
		// The immediate check matters: with 1,000 gold against an 800 cost, the quest readies now
		// and unsubscribes without waiting for a change.
		GoldChanged();
	}

	private void GoldChanged()
	{
		if (Singleton<CurrencyManager>.Instance.Gold.Visual >= Singleton<GameManager>.Instance.PlayerShipObject.NextUpgradeCost)
		{
			ReadyQuest();
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= GoldChanged;
		}
	}

	private void ReadyQuest()
	{
		SetState (QuestState.Intro);
	}
	
	protected override void StartQuest()
	{
		base.StartQuest();
		StartCoroutine(WaitForBottomPanel());
	}

	/// <summary>
	/// Same three-way choice as the other ship quests: Ship tab first, then the list button when
	/// the panel is open, otherwise the info-box button.
	/// </summary>
	protected override void HandleUIPointer ()
	{
		if (Singleton<UIManager>.Instance.bottomPanel.tabMenu.selectedTab != TabType.Ship)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.GetButton(TabType.Ship).gameObject);
			TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
		}
		else if (BottomPanel.IsOpen)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.ActionButton.gameObject);
		} 
		else
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.infoBox.actionButton.gameObject);
		}
	}
}
