/*
 * Shows an event's reward ranks with a continue button: Show sets its labels from EventManager
 * depending on whether registration is possible, SetRanks fills one strip per reward, and
 * ContinueTrigger hides the window and, when registration was allowed, calls RegisterForEvent.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EventDetailsWindow : UIWindow
{
    [SerializeField] RewardRankStrip[] strips;
    [SerializeField] TextMeshProUGUI timerTxt;
    [SerializeField] CanvasGroup continueBtn;
    [SerializeField] TextMeshProUGUI continueBtnText;

    [SerializeField] TextMeshProUGUI participationMsg;

    bool canRegister;

    public void Show(bool canRegister)
    {
        this.canRegister = canRegister;
        base.Show();
        continueBtnText.text = canRegister ? Language.Get("BTN_CONTINUE") : Language.Get("POPUP_BTN_BACK");

        // The button starts invisible and fades in over 0.25 s once OnOpenComplete runs.
        continueBtn.alpha = 0;
        // Replace swaps every capital X in the text for the participation distance.
        participationMsg.text = Language.Get("EVENT_DISTANCE").Replace("X",Singleton<EventManager>.Instance.participationDistance.ToString());
        participationMsg.gameObject.SetActive(!canRegister);

        timerTxt.text = $"{Singleton<EventManager>.Instance.HalloweenEventData.Dates.StartDate:m}";
    }

    public override void OnOpenComplete()
    {
        continueBtn.DOFade(1, 0.25f);
    }

    public void SetRanks(List<EventReward> rewards)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            // Extra rewards are dropped, e.g. 5 rewards with 3 strips fill strips 0 to 2.
            if (strips.Length <= i)
                return;

            strips[i].SetStrip(rewards[i], i);
        }
    }

    public void ContinueTrigger()
    {
        Hide();
        if (canRegister)
        {
            // Hide is passed as RegisterForEvent's first argument.
            Singleton<EventManager>.Instance.RegisterForEvent(Hide, null);
        }
    }
}
