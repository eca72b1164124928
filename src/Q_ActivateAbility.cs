/*
 * Quest that counts uses of one ability. SetParams takes the ability from the custom data, and
 * StartQuest subscribes to its use event. Each use adds one to progress and asks the base to
 * evaluate it. HandleUIPointer leads the player to the ability's upgrade button.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class Q_ActivateAbility : QuestBase
{
    public AbilityBase AbilityToCheck;

    public Q_ActivateAbility() { }

    public void SetParams(QuestData questData, params object[] customData)
    {
        // Without custom data, the ability keeps its previous value, yet StartQuest dereferences
        // it.
        if(customData.Length>0)
        {
            AbilityToCheck = customData[0] as AbilityBase;
        }
        base.SetParams(questData);
    }

    protected override void StartQuest()
    {
        AbilityToCheck.OnAbilityUsedEvent += AbilityUsed;
        base.StartQuest();
    }

    protected override void FinishQuest()
    {
        AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        AbilityToCheck.OnAbilityUsedEvent -= AbilityUsed;
        base.DiscardQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
            return;
        if (BottomPanel.IsOpen)
        {
            Singleton<UIManager>.Instance.bottomPanel.tabMenu.ScrollToElementIn(TabType.Abilities, AbilityToCheck.UpgradeStrip.transform);
            Singleton<UIManager>.Instance.pointerHandler.PointAt(AbilityToCheck.UpgradeStrip.ActionButton.gameObject, false);
        }
        else
        {
            // The panel is shown first. DockOpened runs this method again on the next panel state
            // change, then unsubscribes itself.
            Singleton<UIManager>.Instance.bottomPanel.Show();
            BottomPanel.OnBottomPanelStateChangedEvent += DockOpened;
        }
    }

    protected void DockOpened()
    {
        HandleUIPointer();
        BottomPanel.OnBottomPanelStateChangedEvent -= DockOpened;
    }
    
    private void AbilityUsed()
    {
        _currentProgress++;
        QuestTrigger();
    }
}
