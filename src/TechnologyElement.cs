/*
 * Shows one Technology in the tech window and drives its purchase flow from the technology's
 * state. Locked shows the galaxy it opens at, Unlocked offers research at the handler's shared
 * unlock cost, Researched offers a level-up at the tech's own cost, and Max only opens the info
 * window. It redraws when either currency changes or any technology is unlocked, and drops those
 * handlers on destroy. Research takes two taps: the first affordable tap greys out the strips in
 * the window's UnlockedTechSet and turns this one green, and the second calls ResearchTech,
 * refreshes the set and plays the unlock particles.
 */
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechnologyElement : UIStrip
{
    #region Serialized_Variables.


    [SerializeField] TextMeshProUGUI techName;
    [SerializeField] Image technologyIcon;

    [SerializeField] GameObject levelHolder;
    [SerializeField] TextMeshProUGUI TechLvl;
    [SerializeField] TextMeshProUGUI StatAmount;
    [SerializeField] TextMeshProUGUI StatType;

    public Button actionButton;
    [SerializeField] Image buttonImg;
    [SerializeField] GameObject ButtonHolder;
    [SerializeField] TextMeshProUGUI UpgradeCost;
    [SerializeField] TextMeshProUGUI UpgradeInfo, lockTxt;
    [SerializeField] ParticleSystem unlockEffect;
    [SerializeField] ParticleSystem unlockEffect_Foreground;
    [SerializeField] Button techInfoButton;

    [SerializeField] GameObject lockedState;

    [SerializeField] GameObject disabledOverlay;

    [SerializeField] Notif notif;

    #endregion

    #region Local_Variables

    private Technology AttachedTech;
    /// <summary>
    /// True between the first and second tap of the research flow, where it switches the label to
    /// Confirm and the button to green. SetParams, Disable, Refresh and a completed research clear
    /// it.
    /// </summary>
    private bool inConfirmState = false;

    #endregion

    /// <summary>
    /// Returns -1 while no technology is attached.
    /// </summary>
    public int unlockLevel => AttachedTech == null ? -1 : AttachedTech.Data.GalaxyUnlockLevel;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the green marker of an available tech when the strip is hidden; the next redraw
        // sets it again.
        if (AttachedTech != null && AttachedTech.CurrentTechState == TechnologyState.Unlocked)
            notif.Show(Notif.AlretType.None);
    }

    protected override void Awake()
    {
        base.Awake();

        Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += Evaluate;
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += Evaluate;
        // The event is reached through the type, so it is static and holds this handler until
        // OnDestroy removes it.
        Technology.TechUnlockedEvent += Evaluate;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent -= Evaluate;
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent -= Evaluate;
        Technology.TechUnlockedEvent -= Evaluate;
    }

    public override void SetParams(object data)
    {
        // The cast throws for anything that is not a Technology, and any pending confirmation is
        // dropped before the first draw.
        AttachedTech = (Technology) data;
        techName.text = Language.Get(AttachedTech.Data.Name);
        technologyIcon.sprite = AttachedTech.Icon;
        inConfirmState = false;
        Evaluate();
    }

    public void CheckState()
    {
        Evaluate();
    }

    public void Disable()
    {
        inConfirmState = false;
        // The overlay stays until the next UpdateVisuals, which always hides it, so a currency
        // change during confirmation also clears it.
        disabledOverlay.SetActive(true);
    }

    public void Refresh()
    {
        inConfirmState = false;
        UpdateVisuals();
    }

    protected override void Evaluate()
    {
        UpdateVisuals();
    }

    protected override void UpdateVisuals()
    {
        if (AttachedTech == null) return;

        switch (AttachedTech.CurrentTechState)
        {
            case TechnologyState.Locked:
                lockedState.SetActive(true);
                levelHolder.SetActive(false);
                lockTxt.gameObject.SetActive(true);
                actionButton.gameObject.SetActive(false);

                techInfoButton.interactable = false;
                // Locked and Unlocked preview the stat at the next level, so level 0 shows the
                // level-1 amount; Researched and Max show the current level.
                StatAmount.text = AttachedTech.GetStatAmountText((int)AttachedTech.CurrentTechnologyLevel + 1);
                lockTxt.text = "<color=#CCCCCC><size=17>Unlocks at</size></color>\n<b>Galaxy <color=#FFAE00>" +
                               AttachedTech.Data.GalaxyUnlockLevel;
                buttonImg.sprite = Singleton<TechnologyHandler>.Instance.techWindow.blueBtn;
                notif.Show(Notif.AlretType.None);
                break;


            case TechnologyState.Unlocked:
                lockedState.SetActive(false);
                levelHolder.SetActive(false);
                lockTxt.gameObject.SetActive(false);
                actionButton.gameObject.SetActive(true);

                techInfoButton.interactable = true;

                UpgradeInfo.text = inConfirmState ? "Confirm" : "Unlock";
                UpgradeCost.text = "<sprite=2>" +
                                   HNExtensions.DoubleToFormattedString(Singleton<TechnologyHandler>.Instance
                                       .NextTechnologyUnlockCost);
                StatAmount.text = AttachedTech.GetStatAmountText((int)AttachedTech.CurrentTechnologyLevel + 1);

                buttonImg.sprite = inConfirmState
                    ? Singleton<TechnologyHandler>.Instance.techWindow.greenBtn
                    : Singleton<TechnologyHandler>.Instance.techWindow.blueBtn;

                // The button is only tinted when funds fall short; it stays clickable, and the
                // press handlers check the balance again.
                buttonImg.color = (Singleton<CurrencyManager>.Instance.Data.Visual >=
                                   Singleton<TechnologyHandler>.Instance.NextTechnologyUnlockCost)
                    ? Color.white
                    : Singleton<TechnologyHandler>.Instance.techWindow.disabled_tech_color;
                // The green marker flags a tech that can be researched now; every other state
                // clears it.
                notif.Show(Notif.AlretType.Green);
                break;
            case TechnologyState.Researched:
                lockedState.SetActive(false);
                lockTxt.gameObject.SetActive(false);
                levelHolder.SetActive(true);
                actionButton.gameObject.SetActive(true);

                techInfoButton.interactable = true;

                TechLvl.text = Language.Get("INFO_LVL") + AttachedTech.CurrentTechnologyLevel;
                UpgradeInfo.text = Language.Get("INFO_LVL_UP");
                UpgradeCost.text = "<sprite=2>" + HNExtensions.DoubleToFormattedString(AttachedTech.NextUpgradeCost);
                StatAmount.text = AttachedTech.GetStatAmountText((int)AttachedTech.CurrentTechnologyLevel);

                buttonImg.sprite = Singleton<TechnologyHandler>.Instance.techWindow.greenBtn;

                buttonImg.color =
                    (Singleton<CurrencyManager>.Instance.Data.Visual >= AttachedTech.NextUpgradeCost)
                        ? Color.white
                        : Singleton<TechnologyHandler>.Instance.techWindow.disabled_tech_color;

                notif.Show(Notif.AlretType.None);
                break;
            case TechnologyState.Max:
                lockedState.SetActive(false);
                levelHolder.SetActive(true);
                lockTxt.gameObject.SetActive(false);
                actionButton.gameObject.SetActive(true);
                actionButton.interactable = true;

                techInfoButton.interactable = true;

                TechLvl.text = Language.Get("INFO_LVL") + AttachedTech.CurrentTechnologyLevel;
                UpgradeInfo.text = string.Empty;
                UpgradeCost.text = "MAX";
                StatAmount.text = AttachedTech.GetStatAmountText((int)AttachedTech.CurrentTechnologyLevel);
                buttonImg.sprite = Singleton<TechnologyHandler>.Instance.techWindow.blueBtn;
                notif.Show(Notif.AlretType.None);
                break;
        }

        // Runs for every state: it sets the stat name, removes the overlay set by Disable and
        // resets the inherited _updated flag.
        StatType.text = Singleton<TechnologyHandler>.Instance.GetTechnologyStatString(AttachedTech.Data.Stat);
        disabledOverlay.SetActive(false);
        _updated = false;
    }


    public void ActionButtonPressed()
    {
        // An available tech enters or completes the confirm flow only when the Data balance covers
        // the unlock cost. A researched tech opens the info window only when its next level is
        // affordable. Otherwise a fail sound plays.
        switch (AttachedTech.CurrentTechState)
        {
            case TechnologyState.Locked:
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
                break;
            case TechnologyState.Unlocked:
                if (Singleton<CurrencyManager>.Instance.Data.Visual >=
                    Singleton<TechnologyHandler>.Instance.NextTechnologyUnlockCost)
                {
                    CheckButtonState();
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
                }

                break;
            case TechnologyState.Researched:
                if (Singleton<CurrencyManager>.Instance.Data.Visual >= AttachedTech.NextUpgradeCost)
                {
                    ShowInfoWidow();
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
                }

                break;

            case TechnologyState.Max:
                ShowInfoWidow();
                break;
        }
    }

    public void ImageButtonTrigger()
    {
        switch (AttachedTech.CurrentTechState)
        {
            case TechnologyState.Locked:
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
                break;
            case TechnologyState.Unlocked:
                // Unlike the action button, the image can only start the confirm flow; once
                // confirming, a tap here plays the fail sound. Researched and Max open the info
                // window whatever the balance.
                if (inConfirmState == false &&
                    Singleton<CurrencyManager>.Instance.Data.Visual >=
                    Singleton<TechnologyHandler>.Instance.NextTechnologyUnlockCost)
                {
                    CheckButtonState();
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
                }

                break;
            case TechnologyState.Researched:
            case TechnologyState.Max:
                ShowInfoWidow();
                break;
        }
    }

    public void LevelUp()
    {
        AttachedTech.LevelUp();
    }

    public void Unlock()
    {
        RequestUpdate();
        // The unlock particles start 0.25 s later and hide 0.15 s after the background effect's
        // duration.
        DOVirtual.DelayedCall(0.25f, ShowUnlockEffect);
    }

    public void Revoke()
    {
        RequestUpdate();
    }

    public Sprite GetIcon()
    {
        return technologyIcon.sprite;
    }

    private void ShowUnlockEffect()
    {
        unlockEffect.gameObject.SetActive(true);
        unlockEffect.Play(true);

        unlockEffect_Foreground.gameObject.SetActive(true);
        unlockEffect_Foreground.Play(true);

        DOVirtual.DelayedCall(unlockEffect.main.duration + 0.15f, HideUnlockEffect);
    }

    private void HideUnlockEffect()
    {
        unlockEffect.Stop(true);
        unlockEffect.gameObject.SetActive(false);

        unlockEffect_Foreground.Stop(true);
        unlockEffect_Foreground.gameObject.SetActive(false);
    }

    public void HideLevelUpEffect()
    {
    }

    public void ShowInfoWidow()
    {
        Singleton<TechnologyHandler>.Instance.techWindow.ShowTechInfo(AttachedTech);
    }

    private void CheckButtonState()
    {
        if (inConfirmState)
        {
            //Unlock the technology.
            Singleton<TechnologyHandler>.Instance.ResearchTech(AttachedTech);
            // Refreshing the set hides the cancel button and clears the confirm flag on every
            // strip in it, redrawing each one with the new state.
            Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.RefreshState();
            inConfirmState = false;
            Unlock();
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_RESEARCH_UNLOCKED);
        }
        else // Disable all other strips and enter confirm state.
        {
            // DisableAll runs before the flag is set because Disable clears inConfirmState, so the
            // reverse order would cancel this strip's own confirmation if it is in that set.
            // Evaluate then redraws this strip, which also hides its overlay.
            Singleton<TechnologyHandler>.Instance.techWindow.UnlockedTechSet.DisableAll();
            inConfirmState = true;
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON);
            Evaluate();
        }
    }

    /// <summary>
    /// Forces the green marker regardless of state; the next redraw replaces it with the state's
    /// own marker.
    /// </summary>
    public void ForceNewNotif()
    {
        notif.Show(Notif.AlretType.Green);
    }
}
