/*
 * Scripted quest that walks the player to the technology window after the first research. When
 * Active, it waits for the bottom panel, points at the tech button and counts one progress once
 * the tech window is open.
 */
using System.Collections;
using UnityEngine;

public class SQ_FirstTech : QuestBase
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        // Any researched technology discards the quest. A research level above 0 enters Intro now,
        // and level 0 waits for a research to finish.
        if (Singleton<TechnologyHandler>.Instance.ResearchedTechnologies.Count == 0)
        {
            if (Singleton<ResearchHandler>.Instance.ResearchLevel == 0)
            {
                Singleton<ResearchHandler>.Instance.OnResearchFinishedEvent += ResearchDone;
            }
            else
            {
                SetState(QuestState.Intro);
            }
        }
        else
        {
            SetState(QuestState.Discarded);
        }
    }

    private void ResearchDone()
    {
        Singleton<ResearchHandler>.Instance.OnResearchFinishedEvent -= ResearchDone;

        // If the tech window is already open, the quest starts at once; otherwise it waits for the
        // next player ship spawn.
        if (Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen)
        {
            SetState(QuestState.Intro);
        }
        else
        {
            Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += OnPlayerSpawn;
        }
    }

    private void OnPlayerSpawn()
    {
        SetState(QuestState.Intro);
        Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= OnPlayerSpawn;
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

    /// <summary>
    /// Shows the unlocked set's notice and scrolls to that set, or to the top when it has no
    /// strips. It waits for the window plus 0.3 seconds, then adds one progress. With target 1,
    /// that single step completes the quest.
    /// </summary>
    private IEnumerator WaitForTechWindow()
    {
        Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.ShowNotif();

        if (Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.techStrips.Count > 0)
        {
            Singleton<TechnologyHandler>.Instance.techWindow.ScrollTo(
                Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet);
        }
        else
        {
            Singleton<TechnologyHandler>.Instance.techWindow.ScrollToTop();
        }

        if (!Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen)
        {
            yield return new WaitUntil(() => Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen);
            yield return new WaitForSeconds(0.3f);
        }

        _currentProgress++;
        QuestTrigger();
    }
}
