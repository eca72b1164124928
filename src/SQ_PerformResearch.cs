/*
 * Scripted research quest that runs only while the research level is 0; any other level discards
 * it. It enters Intro once the galaxy level reaches the configured minimum. If that unlock happens
 * while the star map is open, Intro waits until the map closes. After starting, the pointer goes
 * to the tech tab. When the tech window is up, tech help is shown. Closing the help moves the
 * pointer to the research button, and the research window appearing counts as one progress step.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

[System.Serializable]
public class SQ_PerformResearch : Q_PerformResearch
{	
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		if (Singleton<ResearchHandler>.Instance.ResearchLevel == 0)
		{
			// A galaxy level below the minimum waits for unlocks. One at or above the minimum
			// starts at once.
			if (Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel < Singleton<ResearchHandler>.Instance.Config.MinimumResearchGalaxyLevel)
			{
				//also start quest flow once the galaxies are unlocked
				Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += GalaxyUnlocked;
			}
			else if (Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel >= Singleton<ResearchHandler>.Instance.Config.MinimumResearchGalaxyLevel)
			{
				SetState (QuestState.Intro);
			}
		}
		else
		{
			SetState(QuestState.Discarded);
		}
	}

	protected override void StartQuest()
	{
		base.StartQuest();
		StartCoroutine(WaitForBottomPanel());
	}


	protected override void HandleUIPointer()
	{
		Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.techBtn, true, true, 0.4f);
		StartCoroutine(WaitForTechWindow());
	}

	private void GalaxyUnlocked()
	{
		// Unlocks below the minimum leave this handler subscribed. The first unlock at or above
		// the minimum removes it, whether or not the star map is open.
		if (Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel >= Singleton<ResearchHandler>.Instance.Config.MinimumResearchGalaxyLevel)
		{
			if (Singleton<UIManager>.Instance.starMapHandler.isOpen)
			{
				// Intro is held back while the star map is open; StarMapWindowClosed sets it and
				// removes itself.
				Singleton<UIManager>.Instance.starMapHandler.OnClose += StarMapWindowClosed;
			} else {
				SetState (QuestState.Intro);
			}
			Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent -= GalaxyUnlocked;
		}
	}

	private void StarMapWindowClosed ()
	{
		SetState (QuestState.Intro);
		Singleton<UIManager>.Instance.starMapHandler.OnClose -= StarMapWindowClosed;
	}

	private void OnHelpComplete()
	{
		// The handler is removed first, so a later close of the help does not point again or start
		// a second research-window wait.
		Singleton<TechnologyHandler>.Instance.techWindow.techHelp.OnClose -= OnHelpComplete;
		Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<TechnologyHandler>.Instance.techWindow.researchBtn.gameObject);
		StartCoroutine(WaitForResearchWindow());
	}

	private IEnumerator WaitForTechWindow()
	{
		// If the tech window is already up, help shows at once. Otherwise it shows after the
		// window appears plus 0.3 seconds.
		if (!Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen)
		{
			yield return new WaitUntil(() => Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen);
			yield return new WaitForSeconds(0.3f);
		}

		Singleton<TechnologyHandler>.Instance.techWindow.techHelp.Show();
		Singleton<TechnologyHandler>.Instance.techWindow.techHelp.OnClose += OnHelpComplete;
	}

	private IEnumerator WaitForResearchWindow()
	{
		if (!Singleton<TechnologyHandler>.Instance.techWindow.researchWindow.isOnScreen)
		{
			yield return new WaitUntil(() => Singleton<TechnologyHandler>.Instance.techWindow.researchWindow.isOnScreen);
			yield return new WaitForSeconds(0.3f);
		}

		// Reaching the research window is this quest's single action: progress rises by one and
		// QuestTrigger judges completion.
		_currentProgress++;
		QuestTrigger();
	}
}
