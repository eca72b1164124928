/*
 * One row of the ability upgrade list. It formats an ability's name, level, cost, unlock level and
 * level-up info, and forwards its button presses to the attached ability. It also exposes the
 * current alert state of its notification badge. AbilityInfoPanel reads these same fields to fill
 * its own view.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityUpgradeStrip : MonoBehaviour {

    public delegate void NotifChanged();
    public Image bg;
    public Image icon;
    public Button ActionButton;
    public Image ActionButtonImage;
    public AbilityBase AttachedAbility;
    public TextMeshProUGUI AbilityName;
    public TextMeshProUGUI AbilityLevel;
    public TextMeshProUGUI AbilityDescription;
    public TextMeshProUGUI upgradeCostTxt;
    public TextMeshProUGUI upgradeMsgTxt;
    public TextMeshProUGUI LevelUpText;
    public TextMeshProUGUI LevelUpInformationText;
    public Notif notif;
    public static NotifChanged OnNotifChanged;
    /// <summary>
    /// Reads notif directly, so notif must be assigned before this is queried.
    /// </summary>
    public Notif.AlretType currentNotifState {
        get {
            return notif.currentState;
        }
    }

    public void UpdatePanelText(string aName, string aDesc, int lvl, double upgradeCost, int unlockLevel, string lvlupInfo)
    {
        // aName goes through Language.Get as a key, while aDesc and lvlupInfo are shown as given.
        AbilityName.text = Language.Get(aName);
        AbilityDescription.text = aDesc;
        AbilityLevel.text = Language.Get("INFO_LVL") + lvl;
        // Costs below 1 show the free label. For example, 0.5 shows as free, while 1500 shows the
        // sprite tag followed by the DoubleToFormattedString output.
        if (upgradeCost < 1)
        {
            upgradeCostTxt.text = Language.Get("INFO_FREE");
        }
        else
        {
            upgradeCostTxt.text = "<sprite=1>" + upgradeCost.DoubleToFormattedString();
        }
        upgradeMsgTxt.text = Language.Get("INFO_UNLOCK_AT") + " " + unlockLevel;
        LevelUpInformationText.text = lvlupInfo;

        // Level 0 means not yet unlocked, so the label offers unlocking instead of levelling up.
        if (lvl == 0)
        {
            LevelUpText.text = Language.Get("INFO_UNLOCK");
        }
        else
        {
            LevelUpText.text = Language.Get("INFO_LVL_UP");
        }

    }

    public void OnActionButtonPressed ()
    {
        AttachedAbility.OnActionButtonPressed();
    }

    public void ShowInfo ()
    {
        AttachedAbility.InfoPressed();
    }

}
