/// <summary>
/// Counts enemy kills toward a quest. StartQuest hooks the EnemyShipManager kill event, EnemyKilled
/// adds one per matching kill and calls QuestTrigger, and FinishQuest or DiscardQuest unhook it.
/// SetParams should run first so the target type is set.
/// </summary>
[System.Serializable]
public class Q_KillEnemy : QuestBase
{
    public EnemyType TargetEnemyType;

    public Q_KillEnemy()
    {
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        base.SetParams(questData);
        if (customData.Length > 0)
        {
            // Only the first custom argument is read; any further ones are ignored.
            this.TargetEnemyType = (EnemyType)customData[0];
        }
        else
        {
            this.TargetEnemyType = EnemyType.None;
        }
    }

    protected override void DiscardQuest()
    {
        // A new delegate still removes the one added in StartQuest, because C# delegates compare
        // equal by target and method.
        Singleton<EnemyShipManager>.Instance.EnemyTypeKilled -= new EnemyShipManager.OnEnemyTypeKilled(this.EnemyKilled);
        base.DiscardQuest();
    }

    private void EnemyKilled(EnemyType type)
    {
        // None works as a wildcard: with that target every kill counts, whatever its type.
        if (this.TargetEnemyType == type || this.TargetEnemyType == EnemyType.None)
        {
            this._currentProgress = this._currentProgress + 1;
            this.QuestTrigger();
        }
    }

    protected override void FinishQuest()
    {
        Singleton<EnemyShipManager>.Instance.EnemyTypeKilled -= new EnemyShipManager.OnEnemyTypeKilled(this.EnemyKilled);
        base.FinishQuest();
    }

    protected override void StartQuest()
    {
        Singleton<EnemyShipManager>.Instance.EnemyTypeKilled += new EnemyShipManager.OnEnemyTypeKilled(this.EnemyKilled);
        base.StartQuest();
    }

}
