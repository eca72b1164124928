/*
 * Scripted quest that enters Intro once the Tap scripted quest is complete, either now or when
 * QuestID 1's completion arrives. On finishing, it also destroys the tap instructor when one
 * exists.
 */
using UnityEngine;

public class SQ_KillEnemies : Q_KillEnemy
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.Tap))
        {
            ReadyQuest();
        }
        else
        {
            OnQuestCompleted += QuestDone;
        }
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
        // Runs after base.FinishQuest, so completion listeners and the save run before the
        // instructor goes.
        if (Singleton<QuestManager>.Instance.tapInstructor != null)
        {
            Singleton<QuestManager>.Instance.tapInstructor.Destroy();
        }
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.questData.QuestID != 1) return;
        OnQuestCompleted -= QuestDone;
        ReadyQuest();
    }

    private void ReadyQuest()
    {
        SetState(QuestState.Intro);
    }
}
