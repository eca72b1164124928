/// <summary>
/// Tracks galaxy unlocks reported by EnemyShipManager. StartQuest subscribes GalaxyUnlock and, for
/// Absolute targets, seeds progress with LevelData.GalaxyLevel. Each unlock updates progress and
/// calls QuestTrigger. FinishQuest and DiscardQuest unsubscribe.
/// </summary>
public class Q_UnlockGalaxy : QuestBase
{
    public Q_UnlockGalaxy()
    {
    }

    private void GalaxyUnlock()
    {
        // Relative counts unlocks since the start, so two unlocks give 2. Absolute copies
        // GalaxyLevel, so moving from galaxy 3 to 4 gives 4.
        switch (this.questData.targetType)
        {
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + 1;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel;
                    break;
                }
        }
        this.QuestTrigger();
    }

    protected override void DiscardQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent -= new EnemyShipManager.EnemyEvent(this.GalaxyUnlock);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent -= new EnemyShipManager.EnemyEvent(this.GalaxyUnlock);
        base.FinishQuest();
    }

    protected override void StartQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += new EnemyShipManager.EnemyEvent(this.GalaxyUnlock);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel;
        }
        base.StartQuest();
    }

}
