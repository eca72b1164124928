/// <summary>
/// Tracks level gains of the player's main ship. The ship isn't passed in: StartQuest fetches it
/// from GameManager, keeps it in player, subscribes to its level-increment event and, for Absolute
/// targets, seeds progress with its level. ShipLeveledUp updates progress and calls QuestTrigger.
/// FinishQuest and DiscardQuest unsubscribe, skipping that step when player is null.
/// </summary>
[System.Serializable]
public class Q_LevelMainShip : QuestBase
{
    /// <summary>
    /// Null until StartQuest runs, and cleared again by DiscardQuest. HandleUIPointer and
    /// ShipLeveledUp dereference it without a check, so they depend on StartQuest having run.
    /// </summary>
    private PlayerShip player;

    public Q_LevelMainShip()
    {
    }

    protected override void DiscardQuest()
    {
        // The null check lets a quest that never started be discarded without a
        // NullReferenceException.
        if (this.player != null)
        {
            this.player.LevelData.OnLevelIncrementEvent -= new LevelInfo.LevelIncremented(this.ShipLeveledUp);
            // With the reference cleared, a later FinishQuest or DiscardQuest skips the
            // unsubscribe.
            this.player = null;
        }
        base.DiscardQuest();
    }

    protected void DockOpened()
    {
        this.HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
    }

    protected override void FinishQuest()
    {
        if (this.player != null)
        {
            this.player.LevelData.OnLevelIncrementEvent -= new LevelInfo.LevelIncremented(this.ShipLeveledUp);
        }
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
            // A closed dock gets the pointer on the info box's action button. An open dock scrolls
            // to the ship on the Ship tab instead.
            Singleton<UIManager>.Instance.pointerHandler.PointAt(this.player.uiComponent.infoBox.actionButton.gameObject, false, true, 0f);
            return;
        }
        Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Ship, this.player.uiComponent.transform);
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.player.uiComponent.ActionButton.gameObject, false, false, 0f);
    }
    protected void MenuStateChanged()
    {
        this.HandleUIPointer();
        TabMenu.OnMenuStateChangedEvent -= new TabMenu.MenuStateChanged(this.MenuStateChanged);
    }

    private void ShipLeveledUp(int amount)
    {
        switch (this.questData.targetType)
        {
            // Relative adds each reported amount, so increments of 2 and 1 give 3. Absolute copies
            // the level, so a ship reaching level 10 gives 10.
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + amount;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = (int)this.player.LevelData.CurrentLevel;
                    break;
                }
        }
        this.QuestTrigger();
    }

    protected override void StartQuest()
    {
        this.player = Singleton<GameManager>.Instance.PlayerShipObject;
        this.player.LevelData.OnLevelIncrementEvent += new LevelInfo.LevelIncremented(this.ShipLeveledUp);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = (int)this.player.LevelData.CurrentLevel;
        }
        base.StartQuest();
    }
}
