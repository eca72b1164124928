/// <summary>
/// Counts screen taps. StartQuest subscribes to InputHandler's tap event, each tap adds one to
/// progress and calls QuestTrigger, and FinishQuest or DiscardQuest unsubscribe.
/// </summary>
[System.Serializable]
public class Q_TapScreen : QuestBase
{
    public Q_TapScreen()
    {
    }

    protected override void DiscardQuest()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= new InputHandler.OnScreenTapped(this.ScreenTapped);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= new InputHandler.OnScreenTapped(this.ScreenTapped);
        base.FinishQuest();
    }

    /// <summary>
    /// The method is virtual, so a subclass can override it, for example to use tapPos, which this
    /// version ignores.
    /// </summary>
    protected virtual void ScreenTapped(UnityEngine.Vector3 tapPos)
    {
        this._currentProgress = this._currentProgress + 1;
        this.QuestTrigger();
    }

    protected override void StartQuest()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += new InputHandler.OnScreenTapped(this.ScreenTapped);
        base.StartQuest();
    }

}
