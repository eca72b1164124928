/*
 * Drives the player ship's upgrade strip. It shows level, damage, next cost and phase progress,
 * and spends gold to level the ship one step per press or in bulk. SetParams attaches a ship,
 * subscribes UpdateLevelData to level, damage and technology events, and subscribes Evaluate to
 * gold changes. Evaluate compares visible gold with the next cost to pick the button state and
 * recomputes the bulk offers. Holding the action button for a second, or pressing twice within a
 * second, opens mini and mega buttons here and in the info box for three seconds.
 */
using UnityEngine.UI;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PlayerStripState = FleetStripState;

public class UpgradePlayerShip : UIStrip {

    public TriggerButton ActionButton;
    [SerializeField] Image ActionButtonImage;
    [SerializeField] TMPro.TextMeshProUGUI ShipName;
    [SerializeField] TMPro.TextMeshProUGUI ShipLevel;
    [SerializeField] TMPro.TextMeshProUGUI ShipDamage;
    [SerializeField] TMPro.TextMeshProUGUI upgradeCostTxt;
    [SerializeField] TMPro.TextMeshProUGUI newDPSTxt;
    [SerializeField] TMPro.TextMeshProUGUI MilestoneText;
    [SerializeField] TMPro.TextMeshProUGUI fleetDPSTxt;

    [SerializeField] Button miniUpgradeBtn;
    [SerializeField] TMPro.TextMeshProUGUI miniUpgradeCost;
    [SerializeField] TMPro.TextMeshProUGUI miniUpgradeLevels;

    [SerializeField] Button megaUpgradeBtn;
    [SerializeField] TMPro.TextMeshProUGUI megaUpgradeCost;
    [SerializeField] TMPro.TextMeshProUGUI megaUpgradeLevels;

    [SerializeField] GameObject upgradeButtons;
    [SerializeField] Image shipIcon;
    [SerializeField] Image upgradeProgress;
    [SerializeField] Image lateUpgradeProgress;
    [SerializeField] CanvasGroup infoIndicator;
    
    [SerializeField] Image[] phaseIcons;
    [SerializeField] Sprite phase_locked;
    [SerializeField] Sprite phase_unlocked;

    public ShipContextualInfoBox infoBox;

    private ButtonTapFeedback upgradeBtnEffect;
    private PlayerShip attachedShip;
    /// <summary>
    /// Costs of the currently offered bulk upgrades. CalculateBulkUpgrades caches them, MiniUpgrade
    /// and MegaUpgrade spend them, and they are zero while no offer is open.
    /// </summary>
    private ObscuredDouble costForMini, costForMega;
    private int possibleLevels, possibleMiniLevels, possibleMegaLevels;
    private float BulkButtonsShowDuration = 3.0f;
    private float ButtonHoldDownDuration = 1.0f;
    private float BulkButtonsShowTimer;
    private float ButtonHoldDownTimer;
    private float lastUpgradeTime;
    /// <summary>
    /// Set when the bulk row opens, so OnActionButtonPressed swallows exactly one following press
    /// instead of buying a level.
    /// </summary>
    private bool DisableUpgrade;
    /// <summary>
    /// -1 means no threshold has been read yet, so the next UpdateUpgradeProgress plays no
    /// animation. -2 means every phase is unlocked. Any other value is the level at which the next
    /// phase unlocks.
    /// </summary>
    private int nextUpgradeAt = -1;
    private float playerLevel;
    private int upgradesUnlocked;
    private int totalUpgrades;
    /// <summary>
    /// Starting at None means the first Evaluate always applies a state, because SetState ignores
    /// repeats.
    /// </summary>
    private PlayerStripState currentState = PlayerStripState.None;
    private BufflElement buffFeedback;

    public delegate void OnPlayerShipUpgradeAvailable ();
    public OnPlayerShipUpgradeAvailable OnPlayerShipUpgradeAvailableEvent;

    private void Awake () {
        base.Awake();
        // The bulk buttons start hidden, and pointer down/up on the action button drive the hold
        // timer.
        upgradeBtnEffect = ActionButton.GetComponent<ButtonTapFeedback>();
        miniUpgradeBtn.gameObject.SetActive(false);
        megaUpgradeBtn.gameObject.SetActive(false);
        ActionButton.ButtonDownEvent += OnPointerDownDelegate;
        ActionButton.ButtonUpEvent += OnPointerUpDelegate;
        BulkButtonsShowTimer = 0.0f;
        ButtonHoldDownTimer = 0.0f;
        lastUpgradeTime = 0.0f;
    }

    private void OnDisable () {
        base.OnDisable();
        // Disabling the strip closes any open offer and zeroes its cached costs.
        HideBulkUpgradeButtons();
    }

    private void Update () {
        if (ButtonHoldDownTimer > 0.0f) {
            ButtonHoldDownTimer -= Time.deltaTime;
            if (ButtonHoldDownTimer <= 0.0f) {
                ShowBulkUpgradeButtons();
            }
        }
        if (BulkButtonsShowTimer > 0.0f) {
            BulkButtonsShowTimer -= Time.deltaTime;
            if (BulkButtonsShowTimer <= 0.0f) {
                HideBulkUpgradeButtons();
            }
        }
        // The trailing bar rises toward the main bar at 2.5 times the remaining gap per second, so
        // it slows as it closes in. With a gap of 0.4 it starts at 1.0 per second. When the main
        // bar drops, the trailing bar snaps down at once.
        if (upgradeProgress.fillAmount > lateUpgradeProgress.fillAmount) {
            lateUpgradeProgress.fillAmount = Mathf.MoveTowards(lateUpgradeProgress.fillAmount, upgradeProgress.fillAmount, Time.deltaTime * (upgradeProgress.fillAmount - lateUpgradeProgress.fillAmount) * 2.5f);
        }
        else if (upgradeProgress.fillAmount < lateUpgradeProgress.fillAmount) {
            lateUpgradeProgress.fillAmount = upgradeProgress.fillAmount;
        }
    }

    /// <summary>
    /// A null argument keeps the ship already attached. Every call drops the previous
    /// subscriptions before subscribing the handlers again.
    /// </summary>
    public override void SetParams (object shipToAttach) {
        UnsubscribeEvents();
        if (shipToAttach != null) {
            attachedShip = (PlayerShip)shipToAttach;
        }
        attachedShip.LevelData.LevelChangedEvent += UpdateLevelData;
        Singleton<FleetManager>.Instance.OnUnlockShipEvent += UpdateLevelData;
        FleetShip.OnShipDamageChanged += UpdateLevelData;
        Technology.TechResearchedEvent += UpdateLevelData;
        Technology.TechLeveledEvent += UpdateLevelData;
        Technology.FleetDmgChanged += UpdateLevelData;
        Technology.TapDmgChanged += UpdateLevelData;
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += Evaluate;
        infoBox.Init();
        infoBox.SetCallback(OnActionButtonPressed);
        // The info callback is null, so the info box hides its info button. Its row then opens
        // only when the mini button is active.
        infoBox.SetCallbacks(MiniUpgrade, MegaUpgrade, null);
        // When the info box opens its row, the offers are computed before its visibility check
        // reads the mini button.
        infoBox.OnShowButtons += CalculateBulkUpgrades;
        infoIndicator.gameObject.SetActive(false);
        // Once upgradesUnlocked reaches this count, all phases are unlocked.
        totalUpgrades = attachedShip.Config.LevelsForMultiplier.Count;
    }

    private void UnsubscribeEvents () {
        // Null on the first SetParams, when no ship is attached yet.
        if (attachedShip != null) {
            attachedShip.LevelData.LevelChangedEvent -= UpdateLevelData;
        }
        Singleton<FleetManager>.Instance.OnUnlockShipEvent -= UpdateLevelData;
        FleetShip.OnShipDamageChanged -= UpdateLevelData;
        Technology.TechResearchedEvent -= UpdateLevelData;
        Technology.TechLeveledEvent -= UpdateLevelData;
        Technology.FleetDmgChanged -= UpdateLevelData;
        Technology.TapDmgChanged -= UpdateLevelData;
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= Evaluate;
        if (infoBox != null) {
            infoBox.OnShowButtons -= CalculateBulkUpgrades;
        }
    }

    private void OnDestroy () {
        base.OnDestroy();
        UnsubscribeEvents();
    }

    public void Init () {
        // Evaluate sets the button state, UpdateVisuals refreshes the texts (evaluating again),
        // and UpdateUpgradeProgress then reads the phase threshold.
        Evaluate();
        UpdateVisuals();
        UpdateUpgradeProgress();
    }

    protected override void Evaluate () {
        if (attachedShip == null) {
            return;
        }
        if ((double)Singleton<CurrencyManager>.Instance.Gold.Visual >= attachedShip.NextUpgradeCost) {
            // SetState ignores repeats, so the upgrade-available event fires only on a transition
            // into CanLevelUp, not on every gold change.
            SetState(PlayerStripState.CanLevelUp);
        }
        else {
            SetState(PlayerStripState.Unlocked);
        }
        CalculateBulkUpgrades();
    }

    private void CalculateBulkUpgrades () {
        // Offers are computed only while this strip's timer runs or the info box shows its extra
        // buttons. Otherwise the buttons are hidden and the costs zeroed.
        if (BulkButtonsShowTimer > 0.0f || (infoBox != null && infoBox.isShowingExtraButtons)) {
            possibleLevels = (int)attachedShip.MaxUpgradeLevelsPossible();
            // Tiers by affordable levels: 3 levels show nothing. 8 levels show only mini at +8. 50
            // levels show mini +10 and mega +50. 250 levels show mini +100 and mega +250. 5000
            // levels show mini +1000 and mega +5000.
            if (possibleLevels > 5) {
            miniUpgradeBtn.gameObject.SetActive(true);
            miniUpgradeBtn.interactable = true;
            infoBox.SetMiniBtnState(true);
            if (possibleLevels <= 10) {
                    megaUpgradeBtn.gameObject.SetActive(false);
                    megaUpgradeBtn.interactable = false;
                    infoBox.SetMegaBtnState(false);
                    costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
                    // Mega texts are still written below with zero, but the mega button stays
                    // hidden.
                    costForMega = 0;
                    possibleMiniLevels = possibleLevels;
                    possibleMegaLevels = 0;
                }
                else {
                    megaUpgradeBtn.gameObject.SetActive(true);
                    megaUpgradeBtn.interactable = true;
                    infoBox.SetMegaBtnState(true);
                    if (possibleLevels <= 100) {
                        possibleMiniLevels = 10;
                    }
                    else if (possibleLevels <= 1000) {
                        possibleMiniLevels = 100;
                    }
                    else {
                        possibleMiniLevels = 1000;
                    }
                    possibleMegaLevels = possibleLevels;
                    costForMega = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
                    costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleMiniLevels);
                }
                // The strip shows "Level +N", while the info box reuses the same cost strings and
                // shows the amount as "xN".
                miniUpgradeCost.text = "<sprite=1>" + ((double)costForMini).DoubleToFormattedString();
                miniUpgradeLevels.text = "Level +" + possibleMiniLevels;
                megaUpgradeCost.text = "<sprite=1>" + ((double)costForMega).DoubleToFormattedString();
                megaUpgradeLevels.text = "Level +" + possibleMegaLevels;
                infoBox.miniUpgradeCost.text = miniUpgradeCost.text;
                infoBox.megaUpgradeCost.text = megaUpgradeCost.text;
                infoBox.miniUpgradeAmount.text = "x" + possibleMiniLevels;
                infoBox.megaUpgradeAmount.text = "x" + possibleMegaLevels;
            }
            else {
                HideBulkUpgradeButtons();
            }
        }
        else {
            HideBulkUpgradeButtons();
        }
    }

    protected override void UpdateVisuals () {
        UpdateLevelData();
    }

    private void SetState (PlayerStripState newState) {
        // Also a no-op with no ship attached, leaving the state unchanged for the next Evaluate.
        if (currentState == newState || attachedShip == null) {
            return;
        }
        BottomPanel bp = Singleton<UIManager>.Instance.bottomPanel;
        infoBox.bonus_mode.SetActive(false);
        switch (newState) {
            case PlayerStripState.Unlocked:
                ActionButton.interactable = true;
                // Gold is below the next cost here. The button stays interactable but uses the
                // disabled sprite.
                ActionButtonImage.sprite = bp.disabledButton;
                infoBox.btnTexture.sprite = bp.contextualPanel.disabledButton;
                infoBox.bg.sprite = bp.contextualPanel.normalBox;
                break;
            case PlayerStripState.CanLevelUp:
                ActionButton.interactable = true;
                ActionButtonImage.sprite = bp.activeButton;
                infoBox.btnTexture.sprite = bp.contextualPanel.activeButton;
                infoBox.bg.sprite = bp.contextualPanel.normalBox;
                if (OnPlayerShipUpgradeAvailableEvent != null) {
                    OnPlayerShipUpgradeAvailableEvent();
                }
                break;
        }
        // The info box's button mirrors the strip's interactability after either state.
        infoBox.actionButton.interactable = ActionButton.interactable;
        currentState = newState;
    }

    private void UpdateLevelData () {
        if (attachedShip == null) {
            return;
        }
        // Re-evaluating first keeps the button state in step with every level, damage or
        // technology change before the texts are redrawn.
        Evaluate();
        playerLevel = (int)attachedShip.LevelData.CurrentLevel;
        ShipLevel.text = Language.Get("INFO_LVL") + " " + playerLevel;
        ShipDamage.text = Language.Get("INFO_DMG") + ": " + attachedShip.GetCurrentLevelDamage().DoubleToFormattedString();
        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();
        newDPSTxt.fontSize = 18;
        newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_LVL_UP") + "</color>\n+" +
            attachedShip.GetDamageChange().DoubleToFormattedString() + "<color=#D4D4D4FF> " + Language.Get("INFO_DMG");
        fleetDPSTxt.text = "Fleet DPS to Damage: <b><color=white>" + (attachedShip.fleetDPSMulitplier * 100d).DoubleToFormattedString() + "%";
        infoBox.btnTxt.text = upgradeCostTxt.text;
        infoBox.lvlTxt.text = attachedShip.LevelData.CurrentLevel.ToString();
        Singleton<FleetManager>.Instance.drones[0].UIComponent.RequestUpdate();
    }

    private void UpdateUpgradeProgress () {
        playerLevel = (int)attachedShip.LevelData.CurrentLevel;
        if (nextUpgradeAt == -1 || playerLevel >= nextUpgradeAt) {
            if (nextUpgradeAt >= 0) {
                // The animation plays only when a known threshold is crossed, not when the first
                // threshold is read or after a Reset.
                attachedShip.ShowUpgradeAnimation();
            }
            upgradesUnlocked = attachedShip.UpgradesUnlocked;
            UpdatePhaseStatus();
            if (upgradesUnlocked < totalUpgrades) {
                // For example, thresholds [10, 25, 50] with one phase unlocked give nextUpgradeAt
                // 25.
                nextUpgradeAt = attachedShip.Config.LevelsForMultiplier[upgradesUnlocked];
                MilestoneText.text = "Next phase unlocks at <b><color=white>Lvl." + nextUpgradeAt;
            }
            else {
                nextUpgradeAt = -2;
                MilestoneText.text = "All phases unlocked";
            }
        }
        //sprite select
        shipIcon.sprite = attachedShip.Config.ShipStates[upgradesUnlocked];
        infoBox.icon.sprite = shipIcon.sprite;
        if (upgradesUnlocked == 0) {
            // playerLevel is a float, so this divides fractionally: level 5 of threshold 10 gives
            // 0.5.
            upgradeProgress.fillAmount = playerLevel / nextUpgradeAt;
        }
        else if (upgradesUnlocked < totalUpgrades) {
            int prev = attachedShip.Config.LevelsForMultiplier[upgradesUnlocked - 1];
            // With the previous threshold 10, the next 25 and level 16, the fill is
            // (16-10)/(25-10) = 0.4.
            upgradeProgress.fillAmount = (playerLevel - prev) / (nextUpgradeAt - prev);
        }
        else {
            upgradeProgress.fillAmount = 1;
        }
        if (upgradeProgress.fillAmount > 1) {
            upgradeProgress.fillAmount = 1;
        }
        if (upgradeProgress.fillAmount == 0) {
            lateUpgradeProgress.fillAmount = 0;
        }
    }

    public void UpdatePhaseStatus() {
        for (int i = 0; i < phaseIcons.Length; i++) {
            // Icons below the unlocked count are shown unlocked. For example, 2 unlocked phases
            // with 4 icons light the first two.
            if(i < upgradesUnlocked) phaseIcons[i].sprite = phase_unlocked;
            else phaseIcons[i].sprite = phase_locked;
        }
    }

    private void UpgradeShip () {
        // The damage gain is read before upgrading, so the feedback reports the gain this level
        // brought.
        double lastDamage = attachedShip.GetDamageChange();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShipEvent:Timeline_" + Singleton<ResearchHandler>.Instance.ResearchLevel + ":MainShip_Upgrade_Lvl_" +
            attachedShip.LevelData.CurrentLevel);

        // This method is handed to Gold.Decrement as its callback in OnActionButtonPressed.
        attachedShip.Upgrade(1);
        UpdateUpgradeProgress();
        upgradeBtnEffect.ShowTapEffect();
        ShowBuffFeedback(shipIcon.sprite, "Level Up: Lv." + playerLevel, 
            "Damage <b>+" + lastDamage.DoubleToFormattedString(), upgradeProgress.fillAmount);
    }

    private void ShowBulkUpgradeButtons () {
        // An open row is not reopened. Otherwise the timer is set before Evaluate, so
        // CalculateBulkUpgrades sees it positive and fills the offers.
        if (BulkButtonsShowTimer > 0.0f) {
            return;
        }
        BulkButtonsShowTimer = BulkButtonsShowDuration;
        DisableUpgrade = true;
        Evaluate();
    }

    private void HideBulkUpgradeButtons () {
        BulkButtonsShowTimer = 0.0f;
        DisableUpgrade = false;
        miniUpgradeBtn.gameObject.SetActive(false);
        miniUpgradeBtn.interactable = false;
        megaUpgradeBtn.gameObject.SetActive(false);
        megaUpgradeBtn.interactable = false;
        infoBox.SetMiniBtnState(false);
        infoBox.SetMegaBtnState(false);
        costForMini = costForMega = 0;
        possibleMiniLevels = possibleMegaLevels = 0;
    }

    public void MiniUpgrade () {
        // The cost is read before Upgrade. If Upgrade raises a level change, UpdateLevelData
        // re-runs CalculateBulkUpgrades and overwrites costForMini.
        ObscuredDouble upgradeCost = costForMini;
        attachedShip.Upgrade(possibleMiniLevels);
        Singleton<CurrencyManager>.Instance.Gold.Decrement(upgradeCost);
        UpdateUpgradeProgress();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    public void MegaUpgrade () {
        ObscuredDouble upgradeCost = costForMega;
        attachedShip.Upgrade(possibleMegaLevels);
        Singleton<CurrencyManager>.Instance.Gold.Decrement(upgradeCost);
        UpdateUpgradeProgress();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    private void OnPointerDownDelegate (UnityEngine.EventSystems.PointerEventData data) {
        // A press while the row is open clears DisableUpgrade instead of starting a new hold, so
        // that press is not swallowed.
        if (BulkButtonsShowTimer > 0.0f) {
            DisableUpgrade = false;
            return;
        }
        ButtonHoldDownTimer = ButtonHoldDownDuration;
    }

    private void OnPointerUpDelegate (UnityEngine.EventSystems.PointerEventData data) {
        ButtonHoldDownTimer = 0.0f;
    }

    public void OnActionButtonPressed () {
        if (DisableUpgrade) {
            DisableUpgrade = false;
            return;
        }
        // The purchase is requested before the double-press check, so the second quick press still
        // buys its level.
        Singleton<CurrencyManager>.Instance.Gold.Decrement(attachedShip.NextUpgradeCost, UpgradeShip);
        
        // For example, presses at 2.0 s and 2.6 s open both rows. lastUpgradeTime moves on every
        // press.
        if ((Time.time - lastUpgradeTime) < 1.0f) {
            infoBox.ShowBulkButtons();
            ShowBulkUpgradeButtons();
        }
        lastUpgradeTime = Time.time;
        Evaluate();
    }

    public void Reset()
    {
        HideBulkUpgradeButtons();
        // Resetting to -1 makes the next UpdateUpgradeProgress read the phase again without
        // playing the unlock animation.
        nextUpgradeAt = -1;
        BulkButtonsShowTimer = 0.0f;
        ButtonHoldDownTimer = 0.0f;
        lastUpgradeTime = 0.0f;
        UpdateVisuals();
        UpdateUpgradeProgress();
    }

    private void ShowBuffFeedback(Sprite img, string title, string msg, float progress = -1.0f) {
        // One feedback element is reused while it is visible, and later level-ups only update its
        // text and progress.
        if(buffFeedback == null) {
            buffFeedback = Singleton<UIManager>.Instance.feedbackHandler.buffPanel.SpawnBuffElement();
            buffFeedback.Show(img, title, msg, progress);
            buffFeedback.OnDespawnEvent += OnFeedbackHidden;
        }
        else {
            buffFeedback.UpdateMessage(title, msg, progress);
        }
    }

    public void OnFeedbackHidden(BufflElement element) {
        // Clearing the reference on despawn makes the next level-up spawn a fresh element.
        buffFeedback.OnDespawnEvent -= OnFeedbackHidden;
        buffFeedback = null;
    }
}
