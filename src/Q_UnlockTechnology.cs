/// <summary>
/// Tracks how many technologies have been researched. StartQuest subscribes TechnologyUnlocked to
/// the static Technology.TechResearchedEvent. Each event sets progress to the size of
/// ResearchedTechnologies and calls QuestTrigger. FinishQuest and DiscardQuest unsubscribe.
/// HandleUIPointer only opens the technology window.
/// </summary>
[System.Serializable]
public class Q_UnlockTechnology : QuestBase
{
    public Q_UnlockTechnology()
    {
    }

    protected override void DiscardQuest()
    {
        // The event is static, so it keeps this quest reachable until the handler is removed here
        // or in FinishQuest.
        Technology.TechResearchedEvent -= new Technology.TechnologyUpdated(this.TechnologyUnlocked);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        Technology.TechResearchedEvent -= new Technology.TechnologyUpdated(this.TechnologyUnlocked);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        // When the window opens, WindowOpened runs this method again. It then finds the window on
        // screen, so nothing more happens.
        if (!Singleton<TechnologyHandler>.Instance.techWindow.isOnScreen)
        {
            Singleton<TechnologyHandler>.Instance.techWindow.Show();
            Singleton<TechnologyHandler>.Instance.techWindow.OnOpen += new UIWindow.WindowOpen(this.WindowOpened);
        }
    }

    protected override void StartQuest()
    {
        Technology.TechResearchedEvent += new Technology.TechnologyUpdated(this.TechnologyUnlocked);
        base.StartQuest();
    }

    /// <summary>
    /// Progress is the running total rather than an increment, so researching the third technology
    /// gives 3, including any researched before the quest began.
    /// </summary>
    private void TechnologyUnlocked()
    {
        this._currentProgress = Singleton<TechnologyHandler>.Instance.ResearchedTechnologies.Count;
        this.QuestTrigger();
    }

    private void WindowOpened()
    {
        this.HandleUIPointer();
        Singleton<TechnologyHandler>.Instance.techWindow.OnOpen -= new UIWindow.WindowOpen(this.WindowOpened);
    }

}
