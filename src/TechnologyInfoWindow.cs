/*
 * Fills the technology detail window and runs its two actions. UpdateValues copies the name,
 * level, current and next stat, level-up cost and extraction figures from a Technology. It
 * remembers that technology for the buttons and resets the extract confirmation. LevelUp upgrades
 * and redraws. Extract checks crystals on every tap and needs a second tap to confirm before it
 * revokes the technology and closes the window.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechnologyInfoWindow : UIWindow
{
    #region Serialized_Variables

    [SerializeField] Image TechnologyIcon;

    [SerializeField] TextMeshProUGUI TechnologyNameTxt;
    [SerializeField] TextMeshProUGUI TechnologyLvlTxt;
    [SerializeField] TextMeshProUGUI TechnologyPerk1Txt;
    [SerializeField] TextMeshProUGUI TechnologyDescriptionTxt;

    [SerializeField] TextMeshProUGUI newPerk1Txt;

    [SerializeField] TextMeshProUGUI lvlUpCostTxt;

    [SerializeField] TextMeshProUGUI extractAmtTxt;
    [SerializeField] TextMeshProUGUI extractCostTxt;
    [SerializeField] TextMeshProUGUI extractTitleTxt;

    [SerializeField] Button lvlUpBtn;
    [SerializeField] Button extractBtn;
    [SerializeField] Image ExtractBtnImage;
    [SerializeField] Sprite defaultBtnSprite, confirmBtnSprite;

    #endregion

    #region Local_Variables

    Technology currentTechnology;

    bool confirmed;

    #endregion

    public void UpdateValues(Technology Technology)
    {
        // The icon is taken from the technology's UI strip, so it matches what that strip shows.
        TechnologyIcon.sprite = Technology.UIComponent.GetIcon();
        TechnologyNameTxt.text = Language.Get(Technology.Data.Name);
        TechnologyDescriptionTxt.text = Language.Get(Technology.Data.Description);
        TechnologyLvlTxt.text = "<b>" + Language.Get("INFO_LVL") + Technology.CurrentTechnologyLevel + "</b>" +
                                "<size=19> (Max. " + Technology.Data.MaxTechnologyLevel + ")";
        TechnologyPerk1Txt.text = Technology.GetStatAmountText((int)Technology.CurrentTechnologyLevel) +
                                  " "
                                  + Singleton<TechnologyHandler>.Instance.GetTechnologyStatString(Technology.Data.Stat);


        // Compares the truncated level for exact equality, so a max of -1 never matches a level of
        // 0 or more and such a tech always shows a cost.
        if ((int)Technology.CurrentTechnologyLevel == Technology.Data.MaxTechnologyLevel)
        {
            lvlUpCostTxt.text = Language.Get("LVL_MAX");
            lvlUpBtn.interactable = false;
            newPerk1Txt.text = string.Empty;
        }
        else
        {
            lvlUpCostTxt.text = "<sprite=2>" + HNExtensions.DoubleToFormattedString(Technology.NextUpgradeCost);
            lvlUpBtn.interactable = true;

            newPerk1Txt.text = Technology.GetStatAmountText((int)Technology.CurrentTechnologyLevel + 1) +
                               " "
                               + Singleton<TechnologyHandler>.Instance.GetTechnologyStatString(Technology.Data
                                   .Stat);
        }

        // Runs after the max branch so it can only turn the button off. A balance of 300 against a
        // cost of 500 disables it even below max level.
        if (Singleton<CurrencyManager>.Instance.Data.Visual < Technology.NextUpgradeCost)
        {
            lvlUpBtn.interactable = false;
        }

        // The shown return adds the handler's last unlock cost to the tech's own revoke gain.
        extractAmtTxt.text = Language.Get("RETIRE_TXT") +
                             HNExtensions.DoubleToFormattedString(Technology.RevokeGain +
                                                                  Singleton<TechnologyHandler>.Instance
                                                                      .LastTechnologyUnlockCost);
        extractCostTxt.text = "<sprite=0>" + Technology.RevokeCost;

        currentTechnology = Technology;
        // Any redraw, including the one after LevelUp, cancels a pending extract confirmation.
        confirmed = false;
        ExtractBtnImage.sprite = defaultBtnSprite;
        extractTitleTxt.text = Language.Get("BTN_EXTRACT");
    }

    public void LevelUp()
    {
        currentTechnology.LevelUp();
        UpdateValues(currentTechnology);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_RESEARCH_LVL_UP);
    }

    public void Extract()
    {
        // The crystal check runs before the confirm step, so a short balance shows the popup
        // without arming or disarming the confirmation.
        if (Singleton<CurrencyManager>.Instance.Crystals.Visual < (int)currentTechnology.RevokeCost)
        {
            Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
            return;
        }

        if (confirmed)
        {
            currentTechnology.Revoke();
            extractTitleTxt.text = Language.Get("BTN_EXTRACT");
            confirmed = false;
            ExtractBtnImage.sprite = defaultBtnSprite;
            Close();
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_ABILITY_LVL_UP);
        }
        else
        {
            extractTitleTxt.text = Language.Get("BTN_CONFIRM");
            confirmed = true;
            ExtractBtnImage.sprite = confirmBtnSprite;
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON);
        }
    }

    public void Close()
    {
        Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_TECH_CLOSE);
    }
}
