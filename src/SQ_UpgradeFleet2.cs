/// <summary>
/// Scripted fleet-upgrade quest that waits for the FleetInfo scripted quest, or for quest ID 8 to
/// complete, before readying. It is discarded when UnlockedPerksThisPromotion already meets the
/// target, and otherwise set to Intro.
/// </summary>
[System.Serializable]
public class SQ_UpgradeFleet2 : Q_UpgradeFleetShip
{

    public SQ_UpgradeFleet2() : base()
    {

    }

    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.FleetInfo))
        {
            ReadyQuest();
        }
        else
            QuestBase.OnQuestCompleted += QuestDone;
    }

    private void ReadyQuest()
    {
        if (ShipToCheck.UnlockedPerksThisPromotion >= target)
        {
            SetState(QuestState.Discarded);
        }
        else
            SetState(QuestState.Intro);
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.questData.QuestID != 8)
            return;

        ReadyQuest();

        // The handler removes itself after the first matching completion, so ReadyQuest runs only
        // once through this path.
        QuestBase.OnQuestCompleted -= QuestDone;
    }
}
