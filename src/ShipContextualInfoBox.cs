/*
 * Extends the contextual info box with a pop-out row of mini, mega and info buttons for the player
 * ship. Holding the inherited action button for one second opens the row, and the row closes
 * itself three seconds later. While shown, the row is moved under the UI manager's bottom panel,
 * and it is moved back under this box when hidden. Owners wire the buttons through SetCallbacks
 * and react through OnShowButtons and OnHideButtons. Init must run before holds are detected.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Extended contextual info box for showing the playership's custom additional actions
/// </summary>
public class ShipContextualInfoBox : ContextualInfoBox {

    public Image lvlHolder;
    public TMPro.TextMeshProUGUI lvlTxt;
    public GameObject lockImg;

    [SerializeField] GameObject buttonHolder;
    [SerializeField] Button miniUpgradeBtn;
    public TMPro.TextMeshProUGUI miniUpgradeAmount;
    public TMPro.TextMeshProUGUI miniUpgradeCost;
    [SerializeField] Button megaUpgradeBtn;
    public TMPro.TextMeshProUGUI megaUpgradeAmount;
    public TMPro.TextMeshProUGUI megaUpgradeCost;
    [SerializeField] Button infoButton;

    /// <summary>
    /// Each call adds another pair of pointer handlers to the action button.
    /// </summary>
    public void Init () {
        actionButton.ButtonDownEvent += OnPointerDownDelegate;
        actionButton.ButtonUpEvent += OnPointerUpDelegate;
    }

    /// <summary>
    /// Both durations are static, so every instance shares them: one second of holding opens the
    /// row and three seconds of display close it.
    /// </summary>
    static float BulkButtonsShowDuration = 3.0f;
    static float ButtonHoldDownDuration = 1.0f;
    float BulkButtonsShowTimer;
    float ButtonHoldDownTimer;
    float lastUpgradeTime;
    bool disableUpgrade;
    public bool isShowingExtraButtons;
    public GameObject bonus_mode;
    public UnityEngine.UI.Image perk_bg;
    public UnityEngine.UI.Image perk_icon;
    public UnityEngine.UI.Image promotion_icon;
    public OnButtonsVisibilityChanged OnShowButtons;
    public OnButtonsVisibilityChanged OnHideButtons;

    private void Update () {
        if (!gameObject.activeInHierarchy) {
            return;
        }
        // The hold timer only counts down while positive. A pointer release zeroes it, so letting
        // go before one second never opens the row.
        if (ButtonHoldDownTimer > 0.0f) {
            ButtonHoldDownTimer -= Time.deltaTime;
            if (ButtonHoldDownTimer <= 0.0f) {
                ShowBulkButtons();
            }
        }
        // The show timer runs only while the row is open, and reaching zero closes the row.
        if (BulkButtonsShowTimer > 0.0f) {
            BulkButtonsShowTimer -= Time.deltaTime;
            if (BulkButtonsShowTimer <= 0.0f) {
                HideBulkButtons();
            }
        }
    }


    public override void SetState (bool newState) {
        base.SetState(newState);
        Singleton<FleetManager>.Instance.scroller.RefreshLayout();
    }

    public override void ActionButtonTrigger () {
        base.ActionButtonTrigger();
    }

    public void ShowBulkButtons () {
        if (!gameObject.activeInHierarchy) {
            return;
        }
        // OnShowButtons fires before the visibility check, so a listener such as the upgrade strip
        // can activate the mini button first. If neither the info nor the mini button is active
        // afterwards, the row stays hidden and the flag is cleared again.
        BulkButtonsShowTimer = BulkButtonsShowDuration;
        isShowingExtraButtons = true;
        if (OnShowButtons != null) {
            OnShowButtons();
        }
        if (!infoButton.gameObject.activeSelf && !miniUpgradeBtn.gameObject.activeSelf) {
            isShowingExtraButtons = false;
            return;
        }
        buttonHolder.SetActive(true);
        // Moved out from under this box while open. HideBulkButtons puts it back.
        buttonHolder.transform.SetParent(Singleton<UIManager>.Instance.bottomPanel.transform);
    }

    public void HideBulkButtons () {
        // Returns when the row is already hidden, so OnHideButtons fires only when an open row
        // actually closes.
        if (!buttonHolder.activeSelf) {
            return;
        }
        BulkButtonsShowTimer = 0.0f;
        isShowingExtraButtons = false;
        buttonHolder.SetActive(false);
        buttonHolder.transform.SetParent(transform);
        if (OnHideButtons != null) {
            OnHideButtons();
        }
    }

    public void SetCallbacks (UnityAction miniCallback, UnityAction megaCallback, UnityAction infoCallback) {
        miniUpgradeBtn.onClick.AddListener(miniCallback);
        megaUpgradeBtn.onClick.AddListener(megaCallback);
        // A null info callback hides the info button, which then counts as absent in
        // ShowBulkButtons' check.
        if (infoCallback != null) {
            infoButton.onClick.AddListener(infoCallback);
        } else {
            infoButton.gameObject.SetActive(false);
        }
    }

    private void OnPointerDownDelegate (UnityEngine.EventSystems.PointerEventData data) {
        // A press while the row is open does not start a new hold. It only clears disableUpgrade.
        if (BulkButtonsShowTimer > 0.0f) {
            disableUpgrade = false;
            return;
        }
        ButtonHoldDownTimer = ButtonHoldDownDuration;
    }

    private void OnPointerUpDelegate (UnityEngine.EventSystems.PointerEventData data) {
        ButtonHoldDownTimer = 0.0f;
    }

    public void SetMiniBtnState (bool newState) {
        miniUpgradeBtn.interactable = newState;
        miniUpgradeBtn.gameObject.SetActive(newState);
        // Hiding the mini button while the info button is also hidden leaves nothing to show, so
        // the row closes.
        if (!newState && !infoButton.gameObject.activeSelf) {
            HideBulkButtons();
        }
    }

    public void SetMegaBtnState (bool newState) {
        megaUpgradeBtn.interactable = newState;
        megaUpgradeBtn.gameObject.SetActive(newState);
    }

    public delegate void OnButtonsVisibilityChanged ();
}
