/*
 * Scripted quest that enters Intro and requests a pause when QuestID 3 completes. On start it
 * scales the reward by the enemy gold multiplier, refreshes the strip and releases the pause.
 */
using System;
using UnityEngine;

[Serializable]
public class SQ_KillBoss : Q_KillEnemy
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        OnQuestCompleted += QuestDone;
    }
    
    protected override void StartQuest()
    {
        // With enemy gold 200 and a data reward of 5, rewardAmount becomes 1000. UIComponent must
        // be set here, because it is used without a null check.
        rewardAmount = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldWithMultiplier() * questData.rewardAmount;
        UIComponent.RequestUpdate();

        Singleton<GameManager>.Instance.StopPausing(this);
        
        base.StartQuest();
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.questData.QuestID != 3) return;
        SetState(QuestState.Intro);
        OnQuestCompleted -= QuestDone;
        
        Singleton<GameManager>.Instance.RequestPause(this);
    }
}
