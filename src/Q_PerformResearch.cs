/// <summary>
/// Counts research actions. StartQuest subscribes ResearchDone to ResearchHandler's research event
/// and, for Absolute targets, seeds progress from ResearchLevel. ResearchDone updates progress and
/// calls QuestTrigger, and FinishQuest and DiscardQuest unsubscribe. HandleUIPointer opens the
/// technology window when needed and points at its research button.
/// </summary>
[System.Serializable]
public class Q_PerformResearch : QuestBase
{
    public Q_PerformResearch()
    {
    }

    protected override void DiscardQuest()
    {
        Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent -= new ResearchHandler.ResearchedPerformed(this.ResearchDone);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent -= new ResearchHandler.ResearchedPerformed(this.ResearchDone);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        // If the technology window isn't showing, it is shown and WindowOpened is queued to run
        // this method again when it opens. The research button is pointed at only on that second
        // pass.
        if (!Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen)
        {
            Singleton<TechnologyHandler>.Instance.techWindow.Show();
            Singleton<TechnologyHandler>.Instance.techWindow.OnOpen += new UIWindow.WindowOpen(this.WindowOpened);
            return;
        }
        Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<TechnologyHandler>.Instance.techWindow.researchBtn.gameObject, false, false, 0f);
    }

    private void ResearchDone()
    {
        switch (this.questData.targetType)
        {
            // Relative counts research events since the start. Absolute copies ResearchLevel, so a
            // research that moves it from 11 to 12 gives 12.
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + 1;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = (int)Singleton<ResearchHandler>.Instance.ResearchLevel;
                    break;
                }
        }
        this.QuestTrigger();
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        // Custom data is ignored; only the quest data goes to the base.
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent += new ResearchHandler.ResearchedPerformed(this.ResearchDone);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = (int)Singleton<ResearchHandler>.Instance.ResearchLevel;
        }
        base.StartQuest();
    }

    private void WindowOpened()
    {
        this.HandleUIPointer();
        // Removing the handler after the first opening keeps later openings from running the
        // pointer logic again.
        Singleton<TechnologyHandler>.Instance.techWindow.OnOpen -= new UIWindow.WindowOpen(this.WindowOpened);
    }

}
