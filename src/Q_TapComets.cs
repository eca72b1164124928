/// <summary>
/// Counts collected quick-time events. StartQuest subscribes CometTapped to QTEManager's collect
/// event, and each collection adds one to progress and calls QuestTrigger. FinishQuest and
/// DiscardQuest unsubscribe so that later collections no longer count.
/// </summary>
[System.Serializable]
public class Q_TapComets : QuestBase
{
    public Q_TapComets()
    {
    }

    private void CometTapped()
    {
        this._currentProgress = this._currentProgress + 1;
        this.QuestTrigger();
    }

    protected override void DiscardQuest()
    {
        Singleton<QTEManager>.Instance.OnQTECollectedEvent -= new QTEManager.QTECollected(this.CometTapped);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<QTEManager>.Instance.OnQTECollectedEvent -= new QTEManager.QTECollected(this.CometTapped);
        base.FinishQuest();
    }

    protected override void StartQuest()
    {
        Singleton<QTEManager>.Instance.OnQTECollectedEvent += new QTEManager.QTECollected(this.CometTapped);
        base.StartQuest();
    }

}
