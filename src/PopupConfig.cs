/*
 * Popup text asset. It has named PopupData fields for fixed dialogs and two serialized QTE popup
 * lists. Init turns these lists into dictionaries keyed by premium or ad QTE type. Unity does not
 * serialize dictionaries, so both stay null until Init runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupConfig : ScriptableObject
{
    public PopupData banPopup;
    public PopupData noInternetPopup;
    public PopupData noAdsPopup;
    public PopupData forceQuitPopup;
    public PopupData forceUpdatePopup;
    public PopupData accountConflictPopup;
    public PopupData fbLoginPopup;
    public PopupData voucherPopup;
    public PopupData feedbackPopup;
    public PopupData dailyBossNotifPopup;
    public PopupData goldNotifPopup;
    public PopupData expeditionsNotifPopup;
    public PopupData quitPopup;
    public PopupData ratingPopup;

    [SerializeField]
    List<QTEPopupData> _premiumQTEPopups;
    [SerializeField]
    List<QTEPopupData> _adQTEPopups;

    public Dictionary<PremiumQTEType, QTEPopupData> premiumQTEPopups;
    public Dictionary<AdQTEType, QTEPopupData> adQTEPopups;

    /// <summary>
    /// Rebuilds both dictionaries from scratch on each call. Dictionary.Add throws on a repeated
    /// key, so each type may appear only once per list.
    /// </summary>
    public void Init()
    {
        premiumQTEPopups = new Dictionary<PremiumQTEType, QTEPopupData>();
        for (int i = 0; i < _premiumQTEPopups.Count; i++)
        {
            premiumQTEPopups.Add(_premiumQTEPopups[i].premiumType, _premiumQTEPopups[i]);
        }

        adQTEPopups = new Dictionary<AdQTEType, QTEPopupData>();
        for (int i = 0; i < _adQTEPopups.Count; i++)
        {
            adQTEPopups.Add(_adQTEPopups[i].adType, _adQTEPopups[i]);
        }
    }
}

[System.Serializable]
public class PopupData
{
    public string title;
    public string description;
    public bool hasIcon;
    public Sprite icon;
    public PopupFormat type;
    public string button1Txt;
    public string button2Txt;
    public bool canClose = true;
    public bool hideOnAction = true;
}

/// <summary>
/// One class serves both lists. Init keys the premium list by premiumType and the ad list by
/// adType, and ignores the other type field.
/// </summary>
[System.Serializable]
public class QTEPopupData
{
    public PremiumQTEType premiumType;
    public AdQTEType adType;
    public string title;
    public string description;
    public Sprite icon;
    public bool showDiscount;
}
