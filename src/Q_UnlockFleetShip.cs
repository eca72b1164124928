/// <summary>
/// Tracks a fleet ship's level for a quest. SetParams supplies the ship. StartQuest subscribes
/// LevelUp to its level-increment event without seeding progress. Each increment copies the ship's
/// level into progress and calls QuestTrigger. FinishQuest and DiscardQuest unsubscribe, and
/// HandleUIPointer points at the ship's controls.
/// </summary>
[System.Serializable]
public class Q_UnlockFleetShip : QuestBase
{
    public FleetShip ShipToCheck;

    public Q_UnlockFleetShip()
    {
    }

    protected override void DiscardQuest()
    {
        this.ShipToCheck.LevelData.OnLevelIncrementEvent -= new LevelInfo.LevelIncremented(this.LevelUp);
        base.DiscardQuest();
    }

    protected void DockOpened()
    {
        this.HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
    }

    protected override void FinishQuest()
    {
        this.ShipToCheck.LevelData.OnLevelIncrementEvent -= new LevelInfo.LevelIncremented(this.LevelUp);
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
            // With the dock closed the pointer goes to the info box's action button. With it open,
            // the Ship tab scrolls to this ship first.
            Singleton<UIManager>.Instance.pointerHandler.PointAt(this.ShipToCheck.UIComponent.infoBox.actionButton.gameObject, false, true, 0f);
            return;
        }
        Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Ship, this.ShipToCheck.UIComponent.transform);
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.ShipToCheck.UIComponent.ActionButton.gameObject, false, false, 0f);
    }
    protected void MenuStateChanged()
    {
        this.HandleUIPointer();
        TabMenu.OnMenuStateChangedEvent -= new TabMenu.MenuStateChanged(this.MenuStateChanged);
    }

    private void LevelUp(int amount)
    {
        // Neither amount nor targetType is used: progress always mirrors the ship's level, so
        // reaching level 1 gives 1. Until the first increment, progress keeps whatever value it
        // had.
        this._currentProgress = (int)this.ShipToCheck.LevelData.CurrentLevel;
        this.QuestTrigger();
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            // A non-FleetShip argument becomes null, and StartQuest dereferences ShipToCheck, so a
            // valid ship must be passed first.
            this.ShipToCheck = customData[0] as FleetShip;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        this.ShipToCheck.LevelData.OnLevelIncrementEvent += new LevelInfo.LevelIncremented(this.LevelUp);
        base.StartQuest();
    }

}
