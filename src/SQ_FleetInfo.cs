/*
 * Scripted quest that enters Intro once the LevelUpFirstFleet2 scripted quest is complete, either
 * now or when that completion is broadcast. When Active, it waits for the bottom panel and then
 * points at the dock button, the Ship tab or the ship's icon, depending on the panel and tab.
 */
using UnityEngine;

public class SQ_FleetInfo : Q_FleetInfo
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        if (Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.LevelUpFirstFleet2))
        {
            ReadyQuest();
        }
        else
        {
            OnQuestCompleted += QuestDone;
        }
    }

    private void QuestDone(QuestBase quest)
    {
        // Every quest's completion arrives here, so only QuestID 7 counts; unsubscribing first
        // makes it act once.
        if (quest.questData.QuestID != 7) return;
        OnQuestCompleted -= QuestDone;
        ReadyQuest();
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
        // A closed panel points at the dock button and hands over to DockOpened. An open panel on
        // another tab points at the Ship tab and runs again when the tab changes. The Ship tab
        // points at the ship icon.
        if (BottomPanel.IsOpen)
        {
            if (Singleton<UIManager>.Instance.bottomPanel.tabMenu.selectedTab != TabType.Ship)
            {
                TabMenu.OnMenuStateChangedEvent += MenuStateChanged;
                Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel
                    .tabMenu.GetButton(TabType.Ship).gameObject, true);
            }
            else
            {
                Singleton<UIManager>.Instance.pointerHandler.PointAt(ShipToCheck.UIComponent.iconBg.gameObject, true, true);
            }
        }
        else
        {
            Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<QuestManager>.Instance.dockBtn);
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    private void MenuStateChanged()
    {
        HandleUIPointer();
        TabMenu.OnMenuStateChangedEvent -= MenuStateChanged;
    }
}
