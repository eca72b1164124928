/// <summary>
/// Scripted quest to activate an ability, readied once the UnlockLaser scripted quest is complete
/// or quest ID 14 finishes. It is discarded if the ability is still level 0 or cooling down, points
/// at the ability's button when started, and forces a cooldown of 3 when finished.
/// </summary>
public class SQ_UseLaser : Q_ActivateAbility
{

    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockLaser))
        {
            ReadyQuest();
        }
        else
            QuestBase.OnQuestCompleted += QuestDone;
    }

    protected override void FinishQuest()
    {
        base.FinishQuest();

        AbilityToCheck.ForceCooldownTime(3);
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.questData.QuestID != 14)
            return;

        QuestBase.OnQuestCompleted -= QuestDone;
        ReadyQuest();
    }

    private void ReadyQuest()
    {
        if (AbilityToCheck.CurrentLevel == 0 || AbilityToCheck.CurrentCooldownTime > 0)
        {
            SetState(QuestState.Discarded);
        }
        else
            SetState(QuestState.Intro);
    }

    protected override void StartQuest()
    {
        base.StartQuest();

        StartCoroutine(WaitForBottomPanel());
    }

    protected override void HandleUIPointer()
    {
        PointAtAbility();
    }

    protected void MenuStateChanged()
    {
        HandleUIPointer();

        // The handler re-points first and then unsubscribes, so it runs once per subscription.
        TabMenu.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    private void PointAtAbility()
    {
        UIManager.Instance.pointerHandler.PointAt(AbilityToCheck.ButtonPanel.SelfButton.gameObject);
    }
}
