/*
 * Scripted quest that is discarded if the save data says the fight button was already shown.
 * Otherwise it waits for the top panel's first fight button event and then enters Intro.
 */
using UnityEngine;

public class SQ_FightButton : QuestBase
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        if (Singleton<SaveManager>.Instance.WorkingGameData.Quest.fightBtnShown)
        {
            SetState(QuestState.Discarded);
        }
        else
        {
            Singleton<UIManager>.Instance.topPanel.FirstFightButtonEvent += FightButtonShown;
        }
    }

    private void FightButtonShown()
    {
        Singleton<UIManager>.Instance.topPanel.FirstFightButtonEvent -= FightButtonShown;
        SetState(QuestState.Intro);
    }

    protected override void StartQuest()
    {
        base.StartQuest();
    }
}
