/*
 * Scripted quest that readies a fleet-ship level-up prompt through a chain of checks. A ship above
 * level 2 discards it. Otherwise it first waits for the LevelUpFirstFleet1 scripted quest to
 * complete, then for visible gold to reach the ship's next upgrade cost, and then enters Intro.
 * Each wait is an event subscription that its handler removes once the condition holds. After
 * starting, it waits for the bottom panel and steers the pointer to the Ship tab or to the ship's
 * action button.
 */
using UnityEngine;

using DG.Tweening;
	
public class SQ_LevelUpFleet1_2 : Q_LevelFleetShip
{		
	protected override void CheckForActivation()
	{
		base.CheckForActivation();
		
		//check for premature scriptable quest triggers
		if (ShipToCheck.LevelData.CurrentLevel > 2)
		{
			// Ships at levels 0 through 2 go on to the prerequisite check; a higher level ends the
			// quest here.
			SetState (QuestState.Discarded);
		}
		else if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.LevelUpFirstFleet1))
		{
			CheckGold();
		}
		else
		{
			// OnQuestCompleted is a static event that can carry other quests, so QuestDone filters
			// by ID before moving on to the gold check.
			QuestBase.OnQuestCompleted += QuestDone;
		}
	}

	private void QuestDone(QuestBase quest)
	{
		if (quest.questData.QuestID != ((int)ScriptedQuestID.ScriptedQuestLevelUpFleet1)) return;
		QuestBase.OnQuestCompleted -= QuestDone;
		CheckGold();
	}

	private void CheckGold()
	{
		// The handler is subscribed before the immediate check, so it catches later changes. The
		// immediate call covers gold that is already enough: 500 gold against a 400 cost readies
		// the quest at once.
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
		GoldChanged();
	}

	private void GoldChanged()
	{
		if (Singleton<CurrencyManager>.Instance.Gold.Visual >= ShipToCheck.NextUpgradeCost)
		{
			ReadyQuest();
			// Removing the handler here stops later gold changes from calling SetState(Intro)
			// again.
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
	/// If the Ship tab is not selected, the pointer goes to that tab and MenuStateChanged listens
	/// for the switch. If the panel is open, it points at the ship's list button; otherwise it
	/// points at the info-box button.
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
			Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.ActionButton.gameObject);
		} 
		else
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.infoBox.actionButton.gameObject);
		}
	}
}
