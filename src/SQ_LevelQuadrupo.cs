/*
 * Scripted quest that waits for QuestID 10 to activate, and ignores it if that quest is already
 * completed. After 0.1 seconds it is discarded if the checked ship already meets its target level,
 * and otherwise enters Intro.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SQ_LevelQuadrupo : Q_LevelFleetShip
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        OnQuestActivated += QuestAtive;
    }

    protected override void StartQuest()
    {
        base.StartQuest();
        // Runs after base.StartQuest, so the activation broadcast and the strip refresh happen
        // before rewardAmount is scaled.
        rewardAmount = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldWithMultiplier() * questData.rewardAmount;
    }

    private void QuestAtive(QuestBase quest)
    {
        if (quest.questData.QuestID != 10) return;
        OnQuestActivated -= QuestAtive;

        if (quest.Completed)
        {
            return;
        }

        StartCoroutine(DelayedReady());
    }

    private IEnumerator DelayedReady()
    {
        var wait = new WaitForSeconds(0.1f);
        yield return wait;

        // With target 10, a ship at level 10 discards the quest and one at level 7 enters Intro.
        if (ShipToCheck.LevelData.CurrentLevel >= target)
        {
            SetState(QuestState.Discarded);
        }
        else
        {
            SetState(QuestState.Intro);
        }
    }
}
