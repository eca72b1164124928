/// <summary>
/// Scripted fleet-upgrade quest that readies at once if the FleetInfo scripted quest is complete,
/// or else when quest ID 8 completes. Readying discards it if the ship's perks unlocked this
/// promotion already reach the target, and otherwise moves it to Intro.
/// </summary>
[System.Serializable]
public class SQ_UpgradeFleet1 : Q_UpgradeFleetShip
{

    public SQ_UpgradeFleet1() : base()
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

        // Leaving the static event after readying means later completions no longer reach this
        // instance.
        QuestBase.OnQuestCompleted -= QuestDone;
    }
}
