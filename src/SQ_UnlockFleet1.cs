/*
 * Scripted quest for unlocking a fleet ship. A ship level above 0 discards it. Otherwise it
 * listens to gold changes until visible gold reaches the ship's next upgrade cost, then enters
 * Intro. After starting and waiting for the bottom panel, the pointer goes to the Ship tab or,
 * after the fleet list is moved, to the ship's action button.
 */
using UnityEngine;

using DG.Tweening;

[System.Serializable]
public class SQ_UnlockFleet1 : Q_UnlockFleetShip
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
			// The handler is subscribed and then checked at once: 150 gold against a 100 cost
			// readies the quest immediately, and the handler unsubscribes.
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
		if (Singleton<CurrencyManager>.Instance.Gold.Visual >= ShipToCheck.NextUpgradeCost)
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
		// Checked when the call runs, 0.25 seconds after scheduling, so the target follows the
		// panel's state at that moment: the list button when open, the info-box button when
		// closed.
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
