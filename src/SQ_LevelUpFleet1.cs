/*
 * Scripted quest for a first fleet upgrade. It is discarded if the ship is already above level 2.
 * Otherwise, once the UnlockFirstFleet scripted quest is complete, it waits until visible gold
 * covers the next upgrade cost and then enters Intro. When Active, it waits for the bottom panel
 * and points at the Ship tab or the ship's upgrade button.
 */
using UnityEngine;

public class SQ_LevelUpFleet1 : Q_LevelFleetShip
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        // Levels 0 through 2 continue; level 3 or higher discards the quest at once.
        if (ShipToCheck.LevelData.CurrentLevel > 2)
        {
            SetState(QuestState.Discarded);
            return;
        }

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockFirstFleet))
        {
            CheckGold();
        }
        else
        {
            OnQuestCompleted += QuestDone;
        }
    }

    private void QuestDone(QuestBase quest)
    {
        if (quest.questData.QuestID != 5) return;
        OnQuestCompleted -= QuestDone;
        CheckGold();
    }

    /// <summary>
    /// The direct call covers gold that is already enough; the subscription catches later changes.
    /// </summary>
    private void CheckGold()
    {
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += GoldChanged;
        GoldChanged();
    }

    private void GoldChanged()
    {
        // With an upgrade cost of 100, a change to 80 keeps waiting and a change to 120 enters
        // Intro and detaches.
        if (Singleton<CurrencyManager>.Instance.Gold.Visual >= ShipToCheck.NextUpgradeCost)
        {
            ReadyQuest();
            Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= GoldChanged;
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
        // On another tab, it points at the Ship tab and waits for a menu change. On the Ship tab,
        // it points at the strip's action button when the panel is open, or at the info box's
        // action button when it is closed.
        if (Singleton<UIManager>.Instance.bottomPanel.tabMenu.selectedTab != TabType.Ship)
        {
            Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu
                .GetButton(TabType.Ship).gameObject, true, true);
            TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
        }
        else
        {
            if (BottomPanel.IsOpen)
            {
                Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.ActionButton.gameObject, true, true);
            }
            else
            {
                Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.infoBox.actionButton.gameObject, true, true);
            }
        }
    }
}
