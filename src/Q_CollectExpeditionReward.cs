/*
 * Quest tied to one expedition. StartQuest listens for the expedition's state changes, and
 * finishing or discarding the quest removes the listener. Progress grows by one each time the
 * expedition turns Available, and every change asks the base to evaluate again. HandleUIPointer
 * points at the captain's action button when the bottom panel is open, and at the info box's
 * button otherwise.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class Q_CollectExpeditionReward : QuestBase
{
    public Expedition ExpeditionToCheck;

    public Q_CollectExpeditionReward() { }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if(customData.Length > 0)
        {
            ExpeditionToCheck = customData[0] as Expedition;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        ExpeditionToCheck.OnStateChanged += ExpeditionStateChanged;
        base.StartQuest();
    }

    protected override void FinishQuest()
    {
        ExpeditionToCheck.OnStateChanged -= ExpeditionStateChanged;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        ExpeditionToCheck.OnStateChanged -= ExpeditionStateChanged;
        base.DiscardQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            return;
        if(BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Expedition, ExpeditionToCheck.LinkedCaptain.UIComponent.transform);
            Singleton<UIManager>.Instance.pointerHandler.PointAt(ExpeditionToCheck.LinkedCaptain.UIComponent.actionButton.gameObject, false);
        }
        else
        {
            // In this branch the bottom panel is not shown first.
            Singleton<UIManager>.Instance.pointerHandler.PointAt(ExpeditionToCheck.LinkedCaptain.UIComponent.infoBox.actionButton.gameObject, false, true);
        }
    }

    /// <summary>
    /// DockOpened and MenuStateChanged each run HandleUIPointer once, then unsubscribe themselves.
    /// </summary>
    protected void DockOpened()
    {
        HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    protected void MenuStateChanged()
    {
        HandleUIPointer();
        TabMenu.OnMenuStateChangedEvent -= MenuStateChanged;
    }

    private void ExpeditionStateChanged(ExpeditionState newState)
    {
        // Only a change to Available adds progress, but any other state still triggers an
        // evaluation.
        if (newState == ExpeditionState.Available)
        {
            _currentProgress++;
        }
        QuestTrigger();
    }
}
