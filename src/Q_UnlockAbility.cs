/// <summary>
/// Counts upgrades of one ability. SetParams stores the ability, and StartQuest subscribes
/// AbilityLeveled to its upgrade event. Each upgrade adds one and calls QuestTrigger, and
/// FinishQuest and DiscardQuest unsubscribe. The ability's level is never read, so only upgrades
/// made during the quest count. HandleUIPointer opens the dock if needed and points at the upgrade
/// button.
/// </summary>
[System.Serializable]
public class Q_UnlockAbility : QuestBase
{
    public AbilityBase AbilityToCheck;

    public Q_UnlockAbility()
    {
    }

    protected override void DiscardQuest()
    {
        this.AbilityToCheck.OnAbilityUpgradeEvent -= new AbilityBase.OnAbilityUpgrade(this.AbilityLeveled);
        base.DiscardQuest();
    }

    protected void DockOpened()
    {
        this.HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
    }

    protected override void FinishQuest()
    {
        this.AbilityToCheck.OnAbilityUpgradeEvent -= new AbilityBase.OnAbilityUpgrade(this.AbilityLeveled);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        // A closed dock is shown, and DockOpened runs this method again after the panel state
        // changes. Only then can the Abilities tab be scrolled to the strip.
        if (!BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.bottomPanel.Show();
            BottomPanel.OnBottomPanelStateChangedEvent += new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
            return;
        }
        Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Abilities, this.AbilityToCheck.UpgradeStrip.transform);
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.AbilityToCheck.UpgradeStrip.ActionButton.gameObject, false, false, 0f);
    }
    
    protected void MenuStateChanged()
    {
        this.HandleUIPointer();
        // The handler unsubscribes itself after one call.
        TabMenu.OnMenuStateChangedEvent -= new TabMenu.MenuStateChanged(this.MenuStateChanged);
    }

    protected void AbilityLeveled()
    {
        this._currentProgress = this._currentProgress + 1;
        this.QuestTrigger();
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            // A non-AbilityBase argument becomes null, and StartQuest dereferences AbilityToCheck,
            // so a valid ability must be passed first.
            this.AbilityToCheck = customData[0] as AbilityBase;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        this.AbilityToCheck.OnAbilityUpgradeEvent += new AbilityBase.OnAbilityUpgrade(this.AbilityLeveled);
        base.StartQuest();
    }

}
