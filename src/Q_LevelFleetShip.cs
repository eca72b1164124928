/// <summary>
/// Tracks level gains of one fleet ship for a quest. SetParams supplies the ship. StartQuest
/// subscribes LevelUp to the ship's level-increment event and, for Absolute targets, seeds progress
/// with its current level. LevelUp then updates progress and calls QuestTrigger. FinishQuest and
/// DiscardQuest unsubscribe. HandleUIPointer points the player at the ship's upgrade controls.
/// </summary>
[System.Serializable]
public class Q_LevelFleetShip : QuestBase
{
    public FleetShip ShipToCheck;

    public Q_LevelFleetShip()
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
        // With the dock closed, the pointer goes to the action button in the ship's info box and
        // the dock is not opened here. With it open, the Ship tab scrolls to this ship and the
        // pointer goes to its own action button.
        if (!BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.pointerHandler.PointAt(this.ShipToCheck.UIComponent.infoBox.actionButton.gameObject, false, true, 0f);
            return;
        }
        Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Ship, this.ShipToCheck.UIComponent.transform);
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.ShipToCheck.UIComponent.ActionButton.gameObject, false, false, 0f);
    }

    private void LevelUp(int amount)
    {
        switch (this.questData.targetType)
        {
            // Relative adds the reported amount, so starting from 0, LevelUp(1) and then
            // LevelUp(3) give 4. Absolute ignores amount and copies the ship's level, so a ship
            // climbing from 7 to 8 gives 8.
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + amount;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = (int)this.ShipToCheck.LevelData.CurrentLevel;
                    break;
                }
        }
        this.QuestTrigger();
    }

    protected void MenuStateChanged()
    {
        this.HandleUIPointer();
        // The handler unsubscribes itself, so each subscription triggers one pointer update.
        TabMenu.OnMenuStateChangedEvent -= new TabMenu.MenuStateChanged(this.MenuStateChanged);
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            // A non-FleetShip argument becomes null, and StartQuest dereferences ShipToCheck, so a
            // valid ship must be passed before starting.
            this.ShipToCheck = customData[0] as FleetShip;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        this.ShipToCheck.LevelData.OnLevelIncrementEvent += new LevelInfo.LevelIncremented(this.LevelUp);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = (int)this.ShipToCheck.LevelData.CurrentLevel;
        }
        base.StartQuest();
    }

}
