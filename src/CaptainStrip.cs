/*
 * Drives one captain's row in the expeditions list and its paired box in the bottom panel.
 * SetParams must run first: it links the Captain, fills the texts that never change with state,
 * subscribes to language changes and creates the info box that later steps write to. SwitchState
 * then restyles the row and box for each captain state, sets the notification badges and raises
 * the static OnNotifChanged. Update and a self-rescheduling one-second call keep the remaining
 * time on screen. DOTween sequences and delayed calls play the flash, "underway" and "complete"
 * animations, and one shared Sequence means only one indicator animates at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using TMPro;

public class CaptainStrip : MonoBehaviour
{
    public Button actionButton;

    [SerializeField] private Image bg;

    [SerializeField] private Image captainIcon;
    [SerializeField] private TextMeshProUGUI captainName;
    [SerializeField] private TextMeshProUGUI captainDescription;
    [SerializeField] private TextMeshProUGUI perkTxt;
    [SerializeField] private TextMeshProUGUI buttonTxt;

    [SerializeField] private TextMeshProUGUI expeditionTime;
    [SerializeField] private TextMeshProUGUI currentExpeditionName;

    [SerializeField] private GameObject normalState;
    [SerializeField] private GameObject activeState;
    [SerializeField] private GameObject completeState;

    [SerializeField] private GameObject PerkTextHolder;
    [SerializeField] private CanvasGroup PerkCanvasGrp;
    [SerializeField] private CanvasGroup TimeCanvasGrp;

    [SerializeField] private TextMeshProUGUI progressTxt;

    [SerializeField] private ParticleSystem pulse;
    [SerializeField] private ParticleSystem unlockEffect;
    [SerializeField] private RectTransform completeIndicator;
    [SerializeField] private Image completeIndicatorIcon;
    [SerializeField] private TextMeshProUGUI completeIndicatorTxt;
    [SerializeField] private GameObject[] stars;

    [SerializeField] private RectTransform underwayIndicator;
    [SerializeField] private RectTransform leftArrows;
    [SerializeField] private RectTransform rightArrows;
    [SerializeField] private TextMeshProUGUI underwayTxt;

    [SerializeField] private ButtonTapFeedback tapEffect;

    [SerializeField] private Notif notif;

    /// <summary>
    /// State last applied by SwitchState. It starts as None, so the first real state always passes
    /// the equality check there.
    /// </summary>
    private CaptainState currentState = CaptainState.None;
    /// <summary>
    /// State held before the most recent change. SwitchState reads it to tell a first assignment
    /// (coming from None) from a later one.
    /// </summary>
    private CaptainState lastState = CaptainState.None;

    /// <summary>
    /// Badge colour currently shown on this row, read straight from its Notif.
    /// </summary>
    public Notif.AlretType currentNotifState
    {
        get
        {
            return notif.currentState;
        }
    }

    /// <summary>
    /// Static, so a single subscription hears every strip. It is raised after each effective state
    /// change and when a tap clears a badge.
    /// </summary>
    public delegate void NotifChanged();
    public static NotifChanged OnNotifChanged;

    /// <summary>
    /// Box in the bottom panel paired with this strip. SetParams creates it and it stays null until
    /// then, which UpdateExeditionTime checks before writing to it.
    /// </summary>
    [HideInInspector]
    public ExpeditionContextualInfoBox infoBox;

    private Captain _LinkedCaptain;
    public Captain LinkedCaptain
    {
        get
        {
            return _LinkedCaptain;
        }
    }

    /// <summary>
    /// Set once the completion flash and indicator have played for the current completion, so
    /// re-enabling the strip only restarts the pulse.
    /// </summary>
    private bool completeEffectShown;
    /// <summary>
    /// Shared by the complete and underway indicator animations; starting either one kills the
    /// other if it is still playing.
    /// </summary>
    private Sequence tweener;
    /// <summary>
    /// Handle to the pending one-second time refresh, kept so that leaving the InProgress state can
    /// kill the chain.
    /// </summary>
    private Tween progressTweener;

    /// <summary>
    /// Replays the completion effect if the strip completed while hidden; ShowCompleteEffect itself
    /// checks the state and visibility.
    /// </summary>
    private void OnEnable()
    {
        ShowCompleteEffect();
    }

    /// <summary>
    /// Stops any tweens targeting the progress text while the strip is inactive.
    /// </summary>
    private void OnDisable()
    {
        progressTxt.DOKill();
    }

    /// <summary>
    /// Balances the language subscription made in SetParams.
    /// </summary>
    private void OnDestroy()
    {
        Language.LanguageChangeEvent -= UpdateText;
    }

    /// <summary>
    /// Links the captain and fills the texts that do not depend on state. For a perk, every capital
    /// X in the localized template becomes the percentage, so PercentageAmount 15 puts 15 where X
    /// was. This must run before Update or SwitchState, because both dereference the linked captain
    /// and the info box.
    /// </summary>
    public void SetParams(Captain captainObj)
    {
        _LinkedCaptain = captainObj;

        captainName.text = captainObj.Data.Name;
        captainDescription.text = Language.Get(captainObj.Data.Description);

        underwayTxt.text = Language.Get("EXPEDITION_UNDERWAY");
        completeIndicatorTxt.text = Language.Get("EXPEDITIONS_NOTIF_HEADER").ToUpper();

        switch (captainObj.Data.PerkType)
        {
            case CaptainPerkType.None:
                //if no perk tha it's basically a new captain 
                perkTxt.text = "NA";
                PerkTextHolder.SetActive(false);
                break;
            case CaptainPerkType.ReduceExpeditionTime:
                perkTxt.text = Language.Get("EXPEDETION_PERK_01").Replace("X", captainObj.Data.PercentageAmount.ToString());
                PerkTextHolder.SetActive(true);
                break;
            case CaptainPerkType.IncreaseRewardAmount:
                perkTxt.text = Language.Get("EXPEDETION_PERK_02").Replace("X", captainObj.Data.PercentageAmount.ToString());
                PerkTextHolder.SetActive(true);
                break;
        }

        captainIcon.sprite = captainObj.Data.CaptainIcon;

        // Each call adds another language subscription and a new info box whose button routes back
        // to ActionButtonTrigger.
        Language.LanguageChangeEvent += UpdateText;
        infoBox = Singleton<ExpeditionManager>.Instance.BottomPanelObject.AddBox();
        infoBox.SetCallback(ActionButtonTrigger);
        infoBox.icon.sprite = captainIcon.sprite;
    }

    /// <summary>
    /// Shows the captain's remaining time in words, using the captain's own state rather than this
    /// strip's. Seconds appear only when hours are zero. For 3725 s this gives hours 1 and minutes
    /// 2 and drops the 5 seconds, while 65 s gives 1 minute and 5 seconds. Any zero part is left
    /// out, so at exactly 0 s the text is empty.
    /// </summary>
    private void Update()
    {
        switch (_LinkedCaptain.currentState)
        {
            case CaptainState.InProgress:
                TimeSpan ts = TimeSpan.FromSeconds((double)_LinkedCaptain.LinkedExpedition.TimeLeft);
                expeditionTime.text = (
                    ts.Hours > 0 ? ts.Hours + " " + Language.Get("TIME_HOURS") + " " : string.Empty) +
                        (ts.Minutes > 0 ? ts.Minutes + " " + Language.Get("TIME_MINUTES") + " " : string.Empty) +
                        (ts.Seconds > 0 && ts.Hours <= 0 ? ts.Seconds + " " + Language.Get("TIME_SECONDS") + " " : string.Empty);
                break;
        }
    }

    /// <summary>
    /// Applies a captain state to the row and its info box. Repeating the current state returns at
    /// once, so effects, badges and OnNotifChanged fire only on a real change.
    /// </summary>
    public void SwitchState(CaptainState currentState)
    {
        if (currentState == this.currentState)
        {
            return;
        }

        lastState = this.currentState;
        this.currentState = currentState;
        // Sprites and colours for every state come from the shared bottom panel.
        BottomPanel bottomPanel = Singleton<UIManager>.Instance.bottomPanel;

        switch (currentState)
        {
            // Greyed out, with the unlock distance on a disabled button and no badge. Any running
            // time refresh is stopped.
            case CaptainState.Locked:

                bg.sprite = bottomPanel.disabledTab;
                captainIcon.color = bottomPanel.disabledColor;

                actionButton.image.sprite = bottomPanel.disabledButton;
                buttonTxt.text = Language.Get("UNLOCKS_AT") + "\n" +
                    "<color=#FFFFFF><b>Galaxy </color><color=#FFAE00>" + _LinkedCaptain.Data.UnlockDistance;

                normalState.SetActive(true);
                activeState.SetActive(false);
                completeState.SetActive(false);

                actionButton.interactable = false;
                pulse.Stop();
                pulse.gameObject.SetActive(false);

                infoBox.bg.sprite = bottomPanel.contextualPanel.disabledBox;
                infoBox.btnTexture.gameObject.SetActive(false);
                infoBox.icon.color = bottomPanel.disabledColor;
                infoBox.SetState(true);

                notif.Show(Notif.AlretType.None);
                infoBox.notif.Show(Notif.AlretType.None);
                // Killing the countdown chain stops UpdateExeditionTime from rewriting the info
                // box button.
                if (progressTweener != null)
                {
                    progressTweener.Kill();
                }
                break;

            case CaptainState.Available:

                bg.sprite = bottomPanel.activeTab;
                captainIcon.color = Color.white;

                actionButton.image.sprite = bottomPanel.activeButton;
                buttonTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_SEND");

                normalState.SetActive(true);
                activeState.SetActive(false);
                completeState.SetActive(false);

                actionButton.gameObject.SetActive(true);
                actionButton.interactable = true;
                pulse.Stop();
                pulse.gameObject.SetActive(false);

                infoBox.btnTxt.text = buttonTxt.text;
                infoBox.btnTexture.sprite = bottomPanel.contextualPanel.activeButton;
                infoBox.bg.sprite = bottomPanel.contextualPanel.normalBox;
                infoBox.btnTexture.gameObject.SetActive(true);
                infoBox.icon.color = Color.white;
                infoBox.SetState(true);

                // The green badge appears only when this is the strip's first state (lastState
                // None) and the player ship already exists. A captain that becomes available after
                // any earlier state shows no badge.
                if (Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned && lastState == CaptainState.None)
                {
                    //start of act notif 
                    notif.Show(Notif.AlretType.Green);
                    infoBox.notif.Show(Notif.AlretType.Green);
                }
                else
                {
                    //completed galaxy or later notif
                    notif.Show(Notif.AlretType.None);
                    infoBox.notif.Show(Notif.AlretType.None);
                }
                if (progressTweener != null)
                {
                    progressTweener.Kill();
                }
                break;

            // normalState and activeState are swapped by SwitchToProgressState. The swap happens
            // at once when the strip is hidden, or after an animation when it is visible.
            case CaptainState.InProgress:

                bg.sprite = bottomPanel.activeTab;
                captainIcon.color = bottomPanel.disabledColor;

                actionButton.image.sprite = bottomPanel.disabledButton;
                buttonTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_INFO");

                completeState.SetActive(false);

                actionButton.interactable = false;
                currentExpeditionName.text = Language.Get(_LinkedCaptain.LinkedExpedition.Data.Name);
                pulse.gameObject.SetActive(false);
                pulse.Stop();

                infoBox.btnTxt.text = "BUSY";
                infoBox.btnTexture.sprite = bottomPanel.contextualPanel.disabledButton;
                infoBox.bg.sprite = bottomPanel.contextualPanel.normalBox;
                infoBox.btnTexture.gameObject.SetActive(true);
                infoBox.icon.color = Color.white;
                infoBox.SetState(true);

                // One star per loot rating point. With a rating of 3, stars 0 to 2 are active and
                // the rest are hidden.
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].gameObject.SetActive(i < _LinkedCaptain.LinkedExpedition.Data.LootRating);
                }

                ShowFlash();
                SwitchToProgressState();
                notif.Show(Notif.AlretType.None);
                infoBox.notif.Show(Notif.AlretType.None);
                break;

            // Shows a red badge on both the row and the box, and stops the time refresh chain.
            case CaptainState.Completed:

                bg.sprite = bottomPanel.activeTab;
                captainIcon.color = Color.white;

                actionButton.image.sprite = bottomPanel.greenButton;
                buttonTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_SHOW ME");

                normalState.SetActive(false);
                activeState.SetActive(false);
                completeState.SetActive(true);

                actionButton.gameObject.SetActive(true);
                actionButton.interactable = true;

                infoBox.btnTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_SHOW ME");
                infoBox.btnTexture.sprite = bottomPanel.contextualPanel.perkButton;
                infoBox.bg.sprite = bottomPanel.contextualPanel.normalBox;
                infoBox.btnTexture.gameObject.SetActive(true);
                infoBox.icon.color = Color.white;
                infoBox.SetState(true);

                notif.Show(Notif.AlretType.Red);
                infoBox.notif.Show(Notif.AlretType.Red);
                if (progressTweener != null)
                {
                    progressTweener.Kill();
                }

                // With the ship spawned, the completion effect plays now, or on the next enable if
                // the strip is hidden. Otherwise it is marked as already shown, so OnEnable will
                // only start the pulse.
                if (Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned)
                {
                    completeEffectShown = false;
                    ShowCompleteEffect();
                }
                else
                {
                    completeEffectShown = true;
                }

                break;
        }
        // Raised after every effective change, even when the badge colour stayed the same.
        if (OnNotifChanged != null)
        {
            OnNotifChanged();
        }
    }

    /// <summary>
    /// Re-localizes the texts after a language change, keyed on the stored strip state. The perk
    /// text is rebuilt as in SetParams, but PerkTextHolder visibility is left untouched. The Locked
    /// label here is the distance followed by LY.
    /// </summary>
    public void UpdateText()
    {
        if (_LinkedCaptain == null) return;

        captainDescription.text = Language.Get(_LinkedCaptain.Data.Description);

        underwayTxt.text = Language.Get("EXPEDITION_UNDERWAY");
        completeIndicatorTxt.text = Language.Get("EXPEDITIONS_NOTIF_HEADER").ToUpper();

        switch (_LinkedCaptain.Data.PerkType)
        {
            case CaptainPerkType.None:
                //if no perk tha it's basically a new captain 
                perkTxt.text = "NA";
                break;
            case CaptainPerkType.ReduceExpeditionTime:
                perkTxt.text = Language.Get("EXPEDETION_PERK_01").Replace("X", _LinkedCaptain.Data.PercentageAmount.ToString());
                break;
            case CaptainPerkType.IncreaseRewardAmount:
                perkTxt.text = Language.Get("EXPEDETION_PERK_02").Replace("X", _LinkedCaptain.Data.PercentageAmount.ToString());
                break;
        }

        switch (currentState)
        {
            case CaptainState.Locked:
                buttonTxt.text = Language.Get("UNLOCKS_AT") + "\n" + _LinkedCaptain.Data.UnlockDistance + " LY";
                break;

            case CaptainState.Available:
                buttonTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_SEND");
                break;

            case CaptainState.InProgress:
                buttonTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_INFO");
                currentExpeditionName.text = Language.Get(_LinkedCaptain.LinkedExpedition.Data.Name);
                break;

            case CaptainState.Completed:
                buttonTxt.text = Language.Get("EXPEDITION_CAPTAIN_CARD_BUTTON_SHOW ME");
                break;
        }
    }

    /// <summary>
    /// Handles taps from both the row button and the info box. A tap while Available clears a shown
    /// badge, and raises OnNotifChanged only if a badge was actually cleared. Every tap, in any
    /// state, is forwarded to the captain and plays the button sound.
    /// </summary>
    public void ActionButtonTrigger()
    {
        if (currentState == CaptainState.Available)
        {
            tapEffect.ShowTapEffect();
            //reset the notif state if needed
            if (notif.currentState != Notif.AlretType.None)
            {
                notif.Show(Notif.AlretType.None);
                if (OnNotifChanged != null)
                {
                    OnNotifChanged();
                }
            }
        }

        _LinkedCaptain.ActionButtonPressed();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    /// <summary>
    /// Swaps to the in-progress panels. The swap is animated when the strip is visible, and set
    /// directly with both canvas groups fully shown when it is not. Either way it starts the
    /// one-second countdown chain on the info box button, in unscaled time.
    /// </summary>
    private void SwitchToProgressState()
    {
        if (gameObject.activeInHierarchy)
        {
            DelayedSwitchToProgress();
        }
        else
        {
            normalState.SetActive(false);
            activeState.SetActive(true);
            actionButton.gameObject.SetActive(false);
            PerkCanvasGrp.alpha = 1;
            TimeCanvasGrp.alpha = 1;
        }

        progressTweener = DOVirtual.DelayedCall(1f, UpdateExeditionTime, true);
    }

    /// <summary>
    /// Timeline from the call: both groups hide at once. At 0.5 s the panels swap and the underway
    /// indicator starts. The perk group fades in from 2.0 to 2.5 s and the time group from 2.5 to
    /// 3.0 s. DOKill first stops fades left over from an earlier switch.
    /// </summary>
    private void DelayedSwitchToProgress()
    {
        PerkCanvasGrp.alpha = 0;
        TimeCanvasGrp.alpha = 0;
        PerkCanvasGrp.DOKill();
        TimeCanvasGrp.DOKill();

        DOVirtual.DelayedCall(.5f, () =>
        {
            normalState.SetActive(false);
            activeState.SetActive(true);
            actionButton.gameObject.SetActive(false);

            ShowUnderwayIndicator();
        }, true);

        PerkCanvasGrp.DOFade(1, .5f).SetDelay(2f);
        TimeCanvasGrp.DOFade(1, .5f).SetDelay(2.5f);
    }

    /// <summary>
    /// Plays only while Completed and visible. The scroll, flash and complete indicator run once
    /// per completion, guarded by completeEffectShown, but the pulse restarts on every call. The
    /// indicator appears halfway through the unlock effect's duration.
    /// </summary>
    private void ShowCompleteEffect()
    {
        if (currentState == CaptainState.Completed && gameObject.activeInHierarchy)
        {
            if (!completeEffectShown)
            {
                //also scroll to this strip 
                Singleton<ExpeditionManager>.Instance.BottomPanelObject.ScrollTo(this);

                ShowFlash();
                DOVirtual.DelayedCall(unlockEffect.main.duration * 0.5f, ShowCompleteIndicator, true);
                completeEffectShown = true;
            }
            pulse.gameObject.SetActive(true);
            pulse.Play();
        }
    }

    /// <summary>
    /// Turns the unlock particle effect on and schedules HideFlash after 0.3 s plus the effect
    /// duration plus 0.15 s, ignoring time scale. For example, a 1 s effect is hidden 1.45 s later.
    /// </summary>
    private void ShowFlash()
    {
        unlockEffect.gameObject.SetActive(true);
        unlockEffect.Play();
        DOVirtual.DelayedCall(unlockEffect.main.duration + 0.15f, HideFlash, true).SetDelay(0.3f);
    }

    private void HideFlash()
    {
        unlockEffect.Stop();
        unlockEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pops the complete indicator: it scales in over 0.25 s, fades the icon over 0.25 s and the
    /// text over 0.5 s, then after a 1 s hold shrinks in 0.15 s. That is about 2.15 s in total, and
    /// the indicator is deactivated at the end. Any still-playing indicator sequence is killed
    /// first.
    /// </summary>
    private void ShowCompleteIndicator()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            tweener.Kill();
        }

        completeIndicator.localScale = Vector3.zero; completeIndicator.gameObject.SetActive(true);
        completeIndicatorIcon.color = new Color(completeIndicatorIcon.color.r, completeIndicatorIcon.color.g, completeIndicatorIcon.color.b, 0);
        completeIndicatorTxt.alpha = 0;

        tweener = DOTween.Sequence();
        tweener.Append(completeIndicator.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
        tweener.Append(completeIndicatorIcon.DOFade(1, 0.25f));
        tweener.Append(completeIndicatorTxt.DOFade(1, 0.5f));
        tweener.Append(completeIndicator.DOScale(Vector3.zero, 0.15f).SetEase(Ease.OutBack).SetDelay(1));
        tweener.OnComplete(() => completeIndicator.gameObject.SetActive(false));
    }

    /// <summary>
    /// Same pattern for the underway banner. The arrows start 100 units out. The left one moves in
    /// from 0.25 to 0.40 s and the inserted right one moves over the same span. The text then fades
    /// in until 0.90 s, and the banner shrinks from 1.90 to 2.05 s.
    /// </summary>
    private void ShowUnderwayIndicator()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            tweener.Kill();
        }

        underwayIndicator.localScale = Vector3.zero;
        leftArrows.anchoredPosition = new Vector2(-100, leftArrows.anchoredPosition.y);
        rightArrows.anchoredPosition = new Vector2(100, rightArrows.anchoredPosition.y);

        underwayIndicator.gameObject.SetActive(true);
        underwayTxt.alpha = 0;

        tweener = DOTween.Sequence();
        tweener.Append(underwayIndicator.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
        tweener.Append(leftArrows.DOAnchorPosX(40, 0.15f));
        tweener.Append(underwayTxt.DOFade(1, 0.5f));
        tweener.Append(underwayIndicator.DOScale(Vector3.zero, 0.15f).SetEase(Ease.OutBack).SetDelay(1));
        tweener.Insert(0.25f, rightArrows.DOAnchorPosX(-40, 0.15f));
        tweener.OnComplete(() => underwayIndicator.gameObject.SetActive(false));
    }

    /// <summary>
    /// Writes the remaining time as hh:mm:ss on the info box button, so 3725 s shows 01:02:05, then
    /// schedules itself again one second later. The chain ends once the state leaves InProgress or
    /// there is no info box.
    /// </summary>
    private void UpdateExeditionTime()
    {
        if (infoBox == null || currentState != CaptainState.InProgress)
        {
            return;
        }

        TimeSpan ts = TimeSpan.FromSeconds((double)_LinkedCaptain.LinkedExpedition.TimeLeft);
        infoBox.btnTxt.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);

        progressTweener = DOVirtual.DelayedCall(1f, UpdateExeditionTime, true);
    }

    
}
