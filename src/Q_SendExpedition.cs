/// <summary>
/// Counts expeditions started by one captain. SetParams stores the captain, and StartQuest
/// subscribes CaptainStateChanged to its state-change event. Each change may add progress and then
/// calls QuestTrigger. FinishQuest and DiscardQuest unsubscribe. HandleUIPointer points at the
/// captain's controls, on the Expedition tab when the dock is open.
/// </summary>
[System.Serializable]
public class Q_SendExpedition : QuestBase
{
    public Captain CaptainToCheck;

    public Q_SendExpedition()
    {
    }

    protected void CaptainStateChanged(CaptainState newState)
    {
        // Only a change into InProgress counts, so a captain who sets out, returns and sets out
        // again adds 2. Every other change adds nothing, but QuestTrigger is still called.
        if (newState == CaptainState.InProgress)
        {
            this._currentProgress = this._currentProgress + 1;
        }
        this.QuestTrigger();
    }

    protected override void DiscardQuest()
    {
        this.CaptainToCheck.OnStateChanged -= new Captain.CaptainStateChange(this.CaptainStateChanged);
        base.DiscardQuest();
    }

    protected void DockOpened()
    {
        this.HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
    }

    protected override void FinishQuest()
    {
        this.CaptainToCheck.OnStateChanged -= new Captain.CaptainStateChange(this.CaptainStateChanged);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        if (!BottomPanel.IsOpen)
        {
            // With the dock closed the pointer goes to the info box's action button; with it open
            // the Expedition tab scrolls to this captain first.
            Singleton<UIManager>.Instance.pointerHandler.PointAt(this.CaptainToCheck.UIComponent.infoBox.actionButton.gameObject, false, true, 0f);
            return;
        }
        Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Expedition, this.CaptainToCheck.UIComponent.transform);
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.CaptainToCheck.UIComponent.actionButton.gameObject, false, false, 0f);
    }
    protected void MenuStateChanged()
    {
        this.HandleUIPointer();
        TabMenu.OnMenuStateChangedEvent -= new TabMenu.MenuStateChanged(this.MenuStateChanged);
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            // A non-Captain argument becomes null, and StartQuest dereferences CaptainToCheck, so
            // a valid captain must be passed before starting.
            this.CaptainToCheck = customData[0] as Captain;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        this.CaptainToCheck.OnStateChanged += new Captain.CaptainStateChange(this.CaptainStateChanged);
        base.StartQuest();
    }

}
