/// <summary>
/// Tracks upgrades of one ability for a quest. SetParams takes the ability from the first custom
/// argument. StartQuest subscribes to its upgrade event and, for Absolute targets, seeds progress
/// with the current level. Each upgrade then updates progress and calls QuestTrigger. FinishQuest
/// and DiscardQuest unsubscribe. HandleUIPointer leads the player to the ability's upgrade button
/// and opens the dock first if it is closed.
/// </summary>
[System.Serializable]
public class Q_LevelAbility : QuestBase
{
    public AbilityBase AbilityToCheck;

    public Q_LevelAbility()
    {
    }

    private void AbilityUpgraded()
    {
        // Relative counts upgrades made since the start, so three upgrades give 3 whatever the
        // starting level. Absolute mirrors the level, so an ability going from 4 to 5 gives 5. Any
        // other target type leaves progress as it is, but QuestTrigger still runs.
        switch (this.questData.targetType)
        {
            case QuestTargetType.Relative:
                {
                    this._currentProgress = this._currentProgress + 1;
                    break;
                }
            case QuestTargetType.Absolute:
                {
                    this._currentProgress = (int)this.AbilityToCheck.CurrentLevel;
                    break;
                }
        }
        this.QuestTrigger();
    }

    protected override void DiscardQuest()
    {
        this.AbilityToCheck.OnAbilityUpgradeEvent -= new AbilityBase.OnAbilityUpgrade(this.AbilityUpgraded);
        base.DiscardQuest();
    }

    protected void DockOpened()
    {
        this.HandleUIPointer();
        // The handler removes itself after its first call, so later dock state changes don't
        // redirect the pointer.
        BottomPanel.OnBottomPanelStateChangedEvent -= new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
    }

    protected override void FinishQuest()
    {
        this.AbilityToCheck.OnAbilityUpgradeEvent -= new AbilityBase.OnAbilityUpgrade(this.AbilityUpgraded);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        // The tab to scroll belongs to the bottom panel. A closed dock is shown first, and
        // DockOpened is queued to run this method again after the panel state changes.
        if (!BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.bottomPanel.Show();
            BottomPanel.OnBottomPanelStateChangedEvent += new BottomPanel.OnBottomPanelStateChanged(this.DockOpened);
            return;
        }
        Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Abilities, this.AbilityToCheck.UpgradeStrip.transform);
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.AbilityToCheck.UpgradeStrip.ActionButton.gameObject, false, false, 0f);
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            // With `as`, an argument that isn't an AbilityBase gives null. StartQuest dereferences
            // AbilityToCheck without a check, so a real ability must be passed before the quest
            // starts.
            this.AbilityToCheck = customData[0] as AbilityBase;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        this.AbilityToCheck.OnAbilityUpgradeEvent += new AbilityBase.OnAbilityUpgrade(this.AbilityUpgraded);
        QuestTargetType questTargetType = this.questData.targetType;
        if (questTargetType == QuestTargetType.Absolute)
        {
            this._currentProgress = (int)this.AbilityToCheck.CurrentLevel;
        }
        base.StartQuest();
    }

}
