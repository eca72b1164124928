/*
 * Scripted quest for the first main-ship level-up. A player ship above level 1 discards it.
 * Otherwise it listens to gold changes until visible gold reaches the ship's next upgrade cost,
 * then enters Intro. Starting calls GetIn on the bottom panel and waits for it, after which
 * HandleUIPointer guides the player from the Ship tab to the player ship's action button.
 */
using UnityEngine;

using DG.Tweening;

public class SQ_LevelUpShip : Q_LevelMainShip
{
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel > 1)
		{
			SetState(QuestState.Discarded);
		} 
		else 
		{
			// The handler is subscribed first and then checked at once. If gold is already enough,
			// the quest readies immediately and the handler unsubscribes itself.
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
		if (Singleton<CurrencyManager>.Instance.Gold.Visual >= Singleton<GameManager>.Instance.PlayerShipObject.NextUpgradeCost)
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
		Singleton<UIManager>.Instance.bottomPanel.GetIn();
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
			// The fleet list is scrolled back to its start, and PointAtShip runs 0.25 seconds
			// later, after the scroll has been given time to move.
			Singleton<FleetManager>.Instance.scroller.ScrollToStart();
			DOVirtual.DelayedCall(0.25f, PointAtShip);
		}
		else
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.infoBox.actionButton.gameObject);
		}
	}

	private void PointAtShip()
	{
		Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<GameManager>.Instance.PlayerShipObject.uiComponent.ActionButton.gameObject);
	}
}
