/*
 * Scripted quest tied to the first expedition in ExpeditionManager's list. It enters Intro once
 * that expedition is Completed, checked at activation or through its OnStateChanged event, which
 * it then leaves. Once started, it waits for the bottom panel and closes tracked windows. It then
 * points at the Expedition tab, then the linked captain's button, and finally the info panel's
 * collect button when that panel is on screen.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

[System.Serializable]
public class SQ_ReceiveExpeditionReward : Q_CollectExpeditionReward
{	
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		// Requires at least one expedition in the list.
		if (Singleton<ExpeditionManager>.Instance.ExpeditionList[0].CurrentState == ExpeditionState.Completed)
		{
			ReadyQuest();
		}
		else
		{
			Singleton<ExpeditionManager>.Instance.ExpeditionList[0].OnStateChanged += CheckExpeditionState;
		}
	}

	private void CheckExpeditionState (ExpeditionState newState)
	{
		if (newState == ExpeditionState.Completed)
		{
			ReadyQuest();
			Singleton<ExpeditionManager>.Instance.ExpeditionList[0].OnStateChanged -= CheckExpeditionState;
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

	protected override void HandleUIPointer ()
	{
		Singleton<UIManager>.Instance.windowTracker.CloseAll();
		
		if (Singleton<UIManager>.Instance.bottomPanel.tabMenu.selectedTab != TabType.Expedition)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.GetButton(TabType.Expedition).gameObject);
			TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
		} 
		else if (BottomPanel.IsOpen)
		{
			// Both remaining branches reposition the list and point 0.25 seconds later: an open
			// panel scrolls to the captain, a closed one snaps to the first entry. PointAtCaptain
			// rechecks IsOpen at that moment.
			Singleton<ExpeditionManager>.Instance.BottomPanelObject.ScrollTo(ExpeditionToCheck.LinkedCaptain.UIComponent);
			DOVirtual.DelayedCall(0.25f, PointAtCaptain);
		}
		else
		{
			Singleton<ExpeditionManager>.Instance.BottomPanelObject.SnapToFirst();
			DOVirtual.DelayedCall(0.25f, PointAtCaptain);
		}
		// This runs after every branch, so the collect-button pointer takes over whenever the info
		// panel shows, even before the Expedition tab is selected.
		StartCoroutine(WaitForExpedetionPanel());
	}

	private void PointAtCaptain()
	{
		if (BottomPanel.IsOpen)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(ExpeditionToCheck.LinkedCaptain.UIComponent.actionButton.gameObject);
		}
		else
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(ExpeditionToCheck.LinkedCaptain.UIComponent.infoBox.actionButton.gameObject);
		}
	}

	private IEnumerator WaitForExpedetionPanel()
	{
		// If the info panel is already on screen, the pointer moves at once. Otherwise it moves
		// after the panel appears plus 0.2 seconds.
		if (!Singleton<ExpeditionManager>.Instance.InfoPanelObject.isOnScreen)
		{
			yield return new WaitUntil(() => Singleton<ExpeditionManager>.Instance.InfoPanelObject.isOnScreen);
			yield return new WaitForSeconds(0.2f);
		}
		
		Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<ExpeditionManager>.Instance.InfoPanelObject.collectButton.gameObject, true, 0.15f);
	}
}
