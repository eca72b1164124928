/*
 * Shows one expedition as a list strip that can be expanded to reveal a send panel. SetParams
 * links the strip to an Expedition, fills its localized texts and loot stars, and keeps the texts
 * updated on language change. ChangeState picks the locked or available look or hides the strip.
 * Expand and Contract tween the strip between minHeight and maxHeight and fade the send panel,
 * working with the ExpeditionManager's panel to scroll and collapse strips. Button presses are
 * forwarded to the linked Expedition.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionStrip : MonoBehaviour
{
    [SerializeField]
    private RectTransform selfRect;
    [SerializeField]
    private Image bg;
    [SerializeField]
    private TextMeshProUGUI expeditionName;
    [SerializeField]
    private TextMeshProUGUI expeditionName_locked;
    [SerializeField]
    private TextMeshProUGUI expeditionTime;
    [SerializeField]
    private TextMeshProUGUI expeditionDesc;
    [SerializeField]
    private TextMeshProUGUI expeditionUnlockTxt;
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private GameObject progressTxt;
    [SerializeField]
    private CanvasGroup sendPanel;
    [SerializeField]
    private Image border;
    [SerializeField]
    private float minHeight;
    [SerializeField]
    private float maxHeight;
    [SerializeField]
    private RectTransform availableState;
    [SerializeField]
    private RectTransform lockedState;

    private float maxY;
    private float minY;

    public Button ExpeditionButton;
    public Button ActionButton;
    public Expedition LinkedExpedition;
    public bool IsExpanded { get { return _IsExpanded; } }

    private bool _IsExpanded;

    private void Start()
    {
        // Each limit is the start y moved by half the height difference: with y 0, minHeight 100
        // and maxHeight 300, maxY is -100 and minY is 100.
        maxY = (selfRect.anchoredPosition.y - (maxHeight - minHeight) / 2);
        minY = (selfRect.anchoredPosition.y + (maxHeight - minHeight) / 2);
    }

    public void SetParams(Expedition expeditionObject)
    {
        LinkedExpedition = expeditionObject;
        UpdateText();
        for (int index = 0; index < stars.Length; index++)
        {
            // A star shows only when its index is below the loot rating, so a rating of 2 lights
            // the first two stars.
            stars[index].gameObject.SetActive(index < LinkedExpedition.Data.LootRating);
        }

        bg.sprite = expeditionObject.Data.Background;
        Language.LanguageChangeEvent += UpdateText;

    }

    public void Expand()
    {
        // Pressing an expanded strip collapses all strips through the panel instead of only this
        // one.
        if(_IsExpanded)
        {
            Singleton<ExpeditionManager>.Instance.PanelObject.ContractAllStrips();
            return;
        }


        Singleton<ExpeditionManager>.Instance.PanelObject.ScrollTo(this);
        // The panel's alpha is zeroed before it is activated so it fades in from invisible.
        sendPanel.alpha = 0;
        // Killing running tweens keeps a half-done contract from fighting the expand, and a killed
        // fade-out never runs its deactivate callback.
        selfRect.DOKill();
        sendPanel.DOKill();
        sendPanel.gameObject.SetActive(true);
        Vector2 toSize = new Vector2(selfRect.sizeDelta.x, maxHeight);
        selfRect.DOSizeDelta(toSize, 0.15f);
        // The panel layout refreshes when the fade ends, which is the same moment the equally long
        // size tween finishes.
        sendPanel.DOFade(1, 0.15f).OnComplete(Singleton<ExpeditionManager>.Instance.PanelObject.RefreshLayout);

        _IsExpanded = true;
    }

    public void Contract()
    {
        if (!_IsExpanded) return;
        selfRect.DOKill();
        sendPanel.DOKill();
        Vector2 toSize = new Vector2(selfRect.sizeDelta.x, minHeight);
        selfRect.DOSizeDelta(toSize, 0.15f);
        // The send panel is deactivated only after its fade-out finishes.
        sendPanel.DOFade(0, 0.1f).OnComplete(() => { sendPanel.gameObject.SetActive(false); });
        _IsExpanded = false;
    }

    public void ChangeState(ExpeditionState currentState)
    {
        switch (currentState)
        {
            case ExpeditionState.Locked:
                gameObject.SetActive(true);
                availableState.gameObject.SetActive(false);
                lockedState.gameObject.SetActive(true);
                break;
            case ExpeditionState.Available:
                gameObject.SetActive(true);
                availableState.gameObject.SetActive(true);
                lockedState.gameObject.SetActive(false);
                break;
            // In-progress and completed expeditions hide the whole strip.
            case ExpeditionState.InProgress:
                gameObject.SetActive(false);
                break;
            case ExpeditionState.Completed:
                gameObject.SetActive(false);
                break;
        }
    }

    public void CalculateTimeRequired()
    {
        float timerequired = LinkedExpedition.Data.TimeRequired;
        // The perk check is nested under the null check, so it runs only when a captain is
        // selected.
        if(Singleton<ExpeditionManager>.Instance.SelectedCaptain != null)
        if (Singleton<ExpeditionManager>.Instance.SelectedCaptain.Data.PerkType == CaptainPerkType.ReduceExpeditionTime)
        {
            // The perk cuts the time by its percentage: 3600 seconds with 25 becomes 75 × 3600 /
            // 100 = 2700, shown as 45 minutes.
            timerequired = (100 - Singleton<ExpeditionManager>.Instance.SelectedCaptain.Data.PercentageAmount) * timerequired / 100;
        }

        TimeSpan requiredTime = TimeSpan.FromSeconds(timerequired);
        // Hours and minutes appear only when non-zero, and seconds only when there are no hours,
        // each followed by a localized label and a space. For example, 3725 seconds shows as 1
        // hour and 2 minutes, with the 5 seconds left out.
        expeditionTime.text = (requiredTime.Hours > 0 ? requiredTime.Hours + " " + Language.Get("TIME_HOURS") + " " : string.Empty) +
            (requiredTime.Minutes > 0 ? requiredTime.Minutes + " " + Language.Get("TIME_MINUTES") + " " : string.Empty) +
            (requiredTime.Seconds > 0 && requiredTime.Hours <= 0 ? requiredTime.Seconds + " " + Language.Get("TIME_SECONDS") + " " : string.Empty);
    }

    public void UpdateText()
    {
        expeditionName.text = Language.Get(LinkedExpedition.Data.Name);
        expeditionName_locked.text = Language.Get(LinkedExpedition.Data.Name);
        expeditionDesc.text = Language.Get(LinkedExpedition.Data.Info);
        // The unlock text is followed by the research level that unlocks the expedition.
        expeditionUnlockTxt.text = Language.Get("EXPEDITIONS_LOCKED_TEXT")+ " " + LinkedExpedition.Data.UnlockResearchLevel;
        CalculateTimeRequired();
    }

    public void ActionButtonTrigger()
    {
        LinkedExpedition.ActionButtonPressed();
    }

    public void SizeToggle()
    {
        LinkedExpedition.ExpeditionButtonPressed();
    }
}
