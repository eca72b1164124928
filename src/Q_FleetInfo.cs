/*
 * Quest built around one fleet ship's info window. StartQuest listens for the ship panel closing
 * and, for absolute targets, seeds progress with the ship's current level. The first close after
 * the start unsubscribes and asks the base to evaluate. HandleUIPointer scrolls to the ship and
 * points at its icon, showing the bottom panel first if it is closed.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class Q_FleetInfo : QuestBase
{
    public FleetShip ShipToCheck;

    public Q_FleetInfo() { }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            ShipToCheck = customData[0] as FleetShip;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        Singleton<FleetManager>.Instance.scroller.fleetShipPanel.OnClose += InfoWindowClosed;
        switch (questData.targetType)
        {
            case QuestTargetType.Absolute:
                // The level is cast to int. Other target types keep whatever progress the base
                // already holds.
                _currentProgress = (int)ShipToCheck.LevelData.CurrentLevel;
                break;
        }
        base.StartQuest();
    }

    protected override void FinishQuest()
    {
        Singleton<FleetManager>.Instance.scroller.fleetShipPanel.OnClose -= InfoWindowClosed;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        Singleton<FleetManager>.Instance.scroller.fleetShipPanel.OnClose -= InfoWindowClosed;
        base.DiscardQuest();

    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            return;
        if (BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Ship, ShipToCheck.UIComponent.transform);
            Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.iconBg.gameObject, false);
        }
        else
        {
            Singleton<UIManager>.Instance.bottomPanel.Show();
            // DockOpened runs this method again once the panel state changes, then unsubscribes.
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    protected void DockOpened()
    {
        HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }

    private void InfoWindowClosed()
    {
        // The handler is removed before triggering, so only the first close counts.
        Singleton<FleetManager>.Instance.scroller.fleetShipPanel.OnClose -= InfoWindowClosed;
        QuestTrigger();
    }

}
