/// <summary>
/// Scripted tutorial quest for unlocking an ability. It becomes ready once the player ship reaches
/// the ability's unlock level, and it is discarded if the ability's level is already above the
/// target. When the quest starts, it guides the player to the Abilities tab and points at the
/// ability's action button.
/// </summary>
[System.Serializable]
public class SQ_UnlockLaser : Q_UnlockAbility
{

    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        //if ability is already unlocked, then make the quest discarded
        if (AbilityToCheck.CurrentLevel > target)
        {
            // A level above the target discards the quest before any level-change subscription is
            // made.
            SetState(QuestState.Discarded);
            return;
        }

        //if corresponding level is achieved, then make the quest ready
        if (GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel >= AbilityToCheck.UnlockLevel)
        {
            ReadyQuest();
        }
        //else wait for that level
        else
        {
            // Waits for level changes; OnLevelChanged removes this handler once the level is
            // reached, so the quest is readied at most once this way.
            GameManager.Instance.PlayerShipObject.LevelData.LevelChangedEvent += OnLevelChanged;
        }
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.questData.QuestID != 13)
            return;

        QuestBase.OnQuestCompleted -= QuestDone;
        ReadyQuest();
    }

    private void OnLevelChanged()
    {
        if (GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel >= AbilityToCheck.UnlockLevel)
        {
            GameManager.Instance.PlayerShipObject.LevelData.LevelChangedEvent -= OnLevelChanged;
            ReadyQuest();
        }
    }

    private void ReadyQuest()
    {
        SetState(QuestState.Intro);
    }

    protected override void StartQuest()
    {
        base.StartQuest();

        StartCoroutine(WaitForBottomPanel());
    }

    protected override void HandleUIPointer()
    {
        if (UIManager.Instance.bottomPanel.tabMenu.selectedTab != TabType.Abilities)
        {
            // When the Abilities tab is not selected, the pointer goes to its tab button and
            // MenuStateChanged is subscribed to the next menu change.
            UIManager.Instance.pointerHandler.PointAt(UIManager.Instance.bottomPanel.tabMenu.GetButton(TabType.Abilities).gameObject);
            TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
        }
        else
        {
            if(BottomPanel.IsOpen)
            {
                AbilityManager.Instance.ScrollTo(AbilityToCheck.UpgradeStrip);
                // The pointer is placed 0.25 s after the scroll request through a DOTween delayed
                // call.
                DG.Tweening.DOVirtual.DelayedCall(0.25f, PointAtAbility);
            }
            else
            {
                AbilityManager.Instance.ScrollToStart();
                DG.Tweening.DOVirtual.DelayedCall(0.25f, PointAtAbility);
            }
        }
    }

    private void PointAtAbility()
    {
        // The open state is checked again when the delayed call fires: when open, the pointer
        // targets the strip's action button, and when closed, the info box button.
        if(BottomPanel.IsOpen)
        {
            UIManager.Instance.pointerHandler.PointAt(AbilityToCheck.UpgradeStrip.ActionButton.gameObject);
        }
        else
        {
            UIManager.Instance.pointerHandler.PointAt(AbilityToCheck.infoBox.actionButton.gameObject);
        }
    }
}
