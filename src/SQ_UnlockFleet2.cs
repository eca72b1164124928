/*
 * Scripted quest for unlocking a fleet ship that rechecks the ship level on every gold change. A
 * ship above level 0 discards it. Otherwise it enters Intro once visible gold reaches the ship's
 * next upgrade cost. It then waits for the bottom panel and steers the pointer to the Ship tab,
 * the ship in the fleet list, and its action button.
 */
using UnityEngine;

using DG.Tweening;

[System.Serializable]
public class SQ_UnlockFleet2 : Q_UnlockFleetShip
{
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		if (ShipToCheck.LevelData.CurrentLevel > 0) //this is only for first ship unlocks
		{
			SetState(QuestState.Discarded);
		}
		else 
		{
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
			GoldChanged();
		}
	}

	private void QuestDone(QuestBase quest)
	{
		ReadyQuest();
		QuestBase.OnQuestCompleted -= QuestDone;
	}

	private void GoldChanged()
	{
		// The level is rechecked on each gold change, so a ship that reaches level 1 or higher
		// while the quest is waiting discards the quest.
		if (ShipToCheck.LevelData.CurrentLevel > 0) //this is only for first ship unlocks
		{
			SetState(QuestState.Discarded);
		}
		else if (Singleton<CurrencyManager>.Instance.Gold.Visual >= ShipToCheck.NextUpgradeCost)
		{
			ReadyQuest();
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= GoldChanged;
		}
	}

	public void ReadyQuest()
	{
		SetState (QuestState.Intro);
	}

	protected override void StartQuest()
	{
		base.StartQuest();
		StartCoroutine(WaitForBottomPanel());
	}

	protected override void HandleUIPointer ()
	{
		if (Singleton<UIManager>.Instance.bottomPanel.tabMenu.selectedTab != TabType.Ship)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.GetButton(TabType.Ship).gameObject);
			TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
		}
		else if (BottomPanel.IsOpen)
		{
			// An open panel scrolls the list to this ship, and a closed one snaps to the first
			// entry; in both cases PointAtShip runs 0.25 seconds later.
			Singleton<FleetManager>.Instance.scroller.ScrollTo(ShipToCheck.UIComponent);
			DOVirtual.DelayedCall(0.25f, PointAtShip);
		}
		else
		{
			Singleton<FleetManager>.Instance.scroller.SnapToFirst();
			DOVirtual.DelayedCall(0.25f, PointAtShip);
		}
	}

	private void PointAtShip()
	{
		// Evaluated when the delayed call fires, so the pointer matches the panel's state at that
		// time.
		if (BottomPanel.IsOpen)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.ActionButton.gameObject);
		}
		else
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.infoBox.actionButton.gameObject);
		}
	}
}
