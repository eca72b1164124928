/// <summary>
/// Follows level increments of EnemyShipManager's LevelData. StartQuest subscribes EnemyLeveledUp
/// and, for Absolute targets, seeds progress with that level. Each increment updates progress and
/// calls QuestTrigger, and FinishQuest and DiscardQuest unsubscribe.
/// </summary>
[System.Serializable]
public class Q_TravelLightYears : QuestBase
{
    public Q_TravelLightYears()
    {
    }

    private void EnemyLeveledUp(int amount)
    {
        switch (this.questData.targetType)
        {
            // Relative adds one per event and ignores amount, so an increment reported as 3 still
            // counts 1. Absolute copies CurrentLevel instead, so reaching level 20 gives 20.
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + 1;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
                    break;
                }
        }
        this.QuestTrigger();
    }

    protected override void DiscardQuest()
    {
        Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= new LevelInfo.LevelIncremented(this.EnemyLeveledUp);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= new LevelInfo.LevelIncremented(this.EnemyLeveledUp);
        base.FinishQuest();
    }

    protected override void StartQuest()
    {
        Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += new LevelInfo.LevelIncremented(this.EnemyLeveledUp);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
        }
        base.StartQuest();
    }

}
