/*
 * Scripted quest tied to the first captain in ExpeditionManager's CaptainList. Once that captain
 * is Available, checked now or through its OnStateChanged event, it waits for the game UI to
 * settle and then enters Intro. After starting, it points to the Expedition tab and then the
 * captain's button. Next it points to the first expedition strip in the expedition panel, and once
 * that strip is expanded, to its action button.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

[System.Serializable]
public class SQ_SendExpedition : Q_SendExpedition
{	
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		// Requires at least one captain in the list.
		if (Singleton<ExpeditionManager>.Instance.CaptainList[0].currentState == CaptainState.Available)
		{
			ReadyQuest();
		}
		else
		{
			Singleton<ExpeditionManager>.Instance.CaptainList[0].OnStateChanged += CheckCaptainState;
		}
	}

	private void CheckCaptainState (CaptainState newState)
	{
		if (newState == CaptainState.Available)
		{
			ReadyQuest();
			Singleton<ExpeditionManager>.Instance.CaptainList[0].OnStateChanged -= CheckCaptainState;
		}
	}

	private void ReadyQuest()
	{
		// Intro is not set here; it is deferred until WaitForGameUI finishes its waits.
		StartCoroutine(WaitForGameUI());
	}

	protected override void StartQuest()
	{
		base.StartQuest();
		StartCoroutine(WaitForBottomPanel());
	}

	protected override void HandleUIPointer ()
	{
		if (Singleton<UIManager>.Instance.bottomPanel.tabMenu.selectedTab != TabType.Expedition)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.GetButton(TabType.Expedition).gameObject);
			TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
		} 
		else if (BottomPanel.IsOpen)
		{
			Singleton<ExpeditionManager>.Instance.BottomPanelObject.ScrollTo(CaptainToCheck.UIComponent);
			DOVirtual.DelayedCall(0.25f, PointAtCaptain);
		}
		else
		{
			Singleton<ExpeditionManager>.Instance.BottomPanelObject.SnapToFirst();
			DOVirtual.DelayedCall(0.25f, PointAtCaptain);
		}
		// This starts from every branch and waits on its own for the expedition panel.
		StartCoroutine(WaitForExpedetionPanel());
	}

	private void PointAtCaptain()
	{
		if (BottomPanel.IsOpen)
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(CaptainToCheck.UIComponent.actionButton.gameObject);
		}
		else
		{
			Singleton<UIManager>.Instance.pointerHandler.PointAt(CaptainToCheck.UIComponent.infoBox.actionButton.gameObject);
		}
	}

	private IEnumerator WaitForExpedetionPanel()
	{
		if (!Singleton<ExpeditionManager>.Instance.PanelObject.isOnScreen)
		{
			yield return new WaitUntil(() => Singleton<ExpeditionManager>.Instance.PanelObject.isOnScreen);
			yield return new WaitForSeconds(0.3f);
		}

		// The pointer first marks expedition 0. The wait below holds until the player expands it,
		// and the pointer moves to its action button 0.2 seconds after that.
		ExpeditionStrip e = Singleton<ExpeditionManager>.Instance.PanelObject.GetExpedetion(0);
		Singleton<UIManager>.Instance.pointerHandler.PointAt(e.gameObject);

		yield return new WaitUntil(() => e.IsExpanded);

		yield return new WaitForSeconds(0.2f);

		Singleton<UIManager>.Instance.pointerHandler.PointAt(e.ActionButton.gameObject);
	}

	/// <summary>
	/// Three waits run in order: the bottom panel stops tweening, the bottom panel is on screen,
	/// and the star map is off screen. Only then is Intro set. Each WaitUntil passes at once if its
	/// condition already holds.
	/// </summary>
	protected IEnumerator WaitForGameUI()
	{
		yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isTweening);
		yield return new WaitUntil(() => Singleton<UIManager>.Instance.bottomPanel.isOnScreen);
		yield return new WaitUntil(() => !Singleton<UIManager>.Instance.starMapHandler.isOnScreen);

		SetState (QuestState.Intro);
	}
}
