/// <summary>
/// Tracks perk unlocks on one fleet ship. SetParams supplies the ship. StartQuest subscribes
/// PerkUnlocked to its perk event and, for Absolute targets, seeds progress with
/// UnlockedPerksThisPromotion. Each unlock updates progress and calls QuestTrigger, and FinishQuest
/// and DiscardQuest unsubscribe. HandleUIPointer points at the ship's controls on the Ship tab.
/// </summary>
[System.Serializable]
public class Q_UpgradeFleetShip : QuestBase
{
    public FleetShip ShipToCheck;

    public Q_UpgradeFleetShip()
    {
    }

    protected override void DiscardQuest()
    {
        this.ShipToCheck.OnPerkUnlockedEvent -= new FleetShip.ShipPerkUpgradeEvent(this.PerkUnlocked);
        base.DiscardQuest();
    }

    protected void DockOpened()
    {
        this.HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
    }

    protected override void FinishQuest()
    {
        this.ShipToCheck.OnPerkUnlockedEvent -= new FleetShip.ShipPerkUpgradeEvent(this.PerkUnlocked);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        // With the dock closed the pointer goes to the info box's action button. With it open, the
        // tab scrolls to this ship and its own action button is pointed at.
        if (!BottomPanel.IsOpen)
        {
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

    private void PerkUnlocked()
    {
        // Relative counts unlocks since the start. Absolute copies UnlockedPerksThisPromotion, so
        // a ship with 2 perks gaining a third gives 3, even if some came before the quest.
        switch (this.questData.targetType)
        {
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + 1;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = this.ShipToCheck.UnlockedPerksThisPromotion;
                    break;
                }
        }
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
        this.ShipToCheck.OnPerkUnlockedEvent += new FleetShip.ShipPerkUpgradeEvent(this.PerkUnlocked);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = this.ShipToCheck.UnlockedPerksThisPromotion;
        }
        base.StartQuest();
    }

}
