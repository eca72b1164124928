/*
 * Scripted quest that, once the ModuleUnlock scripted quest is complete, is discarded if visible
 * gold already meets its target, and otherwise enters Intro.
 */
using System;

[Serializable]
public class SQ_HarvestGold : Q_EarnGold
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.ModuleUnlock))
        {
            ReadyQuest();
        }
        else
        {
            OnQuestCompleted += QuestDone;
        }
    }

    private void QuestDone(QuestBase quest)
    {
        // Only completion of QuestID 9 counts here; the handler detaches after readying the quest.
        if (quest.questData.QuestID != 9) return;
        ReadyQuest();
        OnQuestCompleted -= QuestDone;
    }

    private void ReadyQuest()
    {
        // With target 1000, a visible gold of 1200 discards the quest and 800 enters Intro.
        if (Singleton<CurrencyManager>.Instance.Gold.Visual >= target)
        {
            SetState(QuestState.Discarded);
        }
        else
        {
            SetState(QuestState.Intro);
        }
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();
    }
}
