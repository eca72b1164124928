/*
 * Drives one row of the fleet upgrade list and its paired contextual info box for a single
 * FleetShip. SetParams attaches the ship and creates the info box. Init then subscribes to gold,
 * level, perk, promotion and technology events, and each of those paths reaches Evaluate, which
 * maps the ship's state and the visible gold amount to a FleetStripState that SetState turns into
 * sprites, colors and notification badges. Taps on the action button spend gold through
 * Gold.Decrement with a callback that unlocks, levels, unlocks a perk or promotes. Holding the
 * button for a second, or tapping twice within a second, opens bulk-upgrade buttons for a few
 * seconds, and a static event closes them on other strips first.
 */
using PathologicalGames;
using System.Collections;

using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FleetUpgradeStrip : UIStrip
{
  [SerializeField] Image tabBg;
  [SerializeField] GameObject ButtonHolder;
  public TriggerButton ActionButton;
  [SerializeField] Image ActionButtonImage;
  [SerializeField] TextMeshProUGUI ShipName;
  [SerializeField] TextMeshProUGUI ShipLevel;
  [SerializeField] TextMeshProUGUI PromotionLevel;
  [SerializeField] TextMeshProUGUI NextUpgrade;
  [SerializeField] TextMeshProUGUI ShipDamage;
  [SerializeField] TextMeshProUGUI ShipDescription;
  [SerializeField] RectTransform upgradeEffect;
  [SerializeField] Image icon;
  public Image iconBg;
  [SerializeField] Button infoBtn;
  [SerializeField] Image progressHolder;
  [SerializeField] Image promotionIndicator;
  [SerializeField] Notif notif;

  // For Single Upgrades
  [SerializeField] TextMeshProUGUI upgradeCostTxt;
  [SerializeField] TextMeshProUGUI newDPSTxt;
  [SerializeField] CanvasGroup InfoIndicator;

  // For Bulk Upgrades
  [SerializeField] Button miniUpgradeBtn, megaUpgradeBtn;
  [SerializeField] TextMeshProUGUI miniUpgradeCost, miniUpgradeLevels;
  [SerializeField] TextMeshProUGUI megaUpgradeCost, megaUpgradeLevels;
  /// <summary>
  /// Seconds the bulk buttons stay open once shown; Update counts BulkButtonsShowTimer down from
  /// this and hides them at zero.
  /// </summary>
  static float BulkButtonsShowDuration = 3f;
  /// <summary>
  /// Seconds the action button must be held before Update opens the bulk buttons; releasing early
  /// zeroes ButtonHoldDownTimer and cancels it.
  /// </summary>
  static float ButtonHoldDownDuration = 1f;


  // For Perk Progress
  [SerializeField] Image upgradeProgress, lateUpgradeProgress;
  [SerializeField] RectTransform perkPanel;
  [SerializeField] TextMeshProUGUI perkTxt;
  [SerializeField] Image perkIconBG, perkIcon;
  [SerializeField] CanvasGroup perkIconHolder, perkMarkerHolder;
  /// <summary>
  /// One marker per level milestone; UpdatePerkData indexes it up to totalPerks, so it needs at
  /// least as many entries as FleetUpgradeMilestones.
  /// </summary>
  [SerializeField] Image[] perkMarkers;

  bool _isActive = true;
  FleetStripState _currentState = FleetStripState.None;
  /// <summary>
  /// tweener runs the perk pop-up panel; the other two alternate the next-upgrade text and the perk
  /// markers in a loop.
  /// </summary>
  Sequence tweener, PerkHolderTweener, NextUpgradeTweener;
  ButtonTapFeedback upgradeBtnEffect;

  /// <summary>
  /// Created by SetParams in the fleet scroller; SetState and UpdateLevelData keep it in step with
  /// this strip.
  /// </summary>
  [HideInInspector] public ShipContextualInfoBox infoBox;
  FleetShip attachedShip;
  UIFloat floater;
  BufflElement buffFeedback;
  /// <summary>
  /// Icon position read before floating starts and restored in OnDisable so the icon returns to its
  /// resting spot.
  /// </summary>
  Vector2 defaultIconPosition;

  /// <summary>
  /// Costs and level counts for the two bulk buttons, filled by CalculateBulkUpgrades and zeroed by
  /// HideBulkUpgradeButtons; MiniUpgrade and MegaUpgrade spend exactly these values.
  /// </summary>
  ObscuredDouble costForMini = 0, costForMega = 0;
  /// <summary>
  /// nextUnlockAt is the ship level of the next perk milestone; Reset sets it to -1 until
  /// UpdatePerkData reads it again.
  /// </summary>
  int possibleLevels = 0, possibleMiniLevels = 0, possibleMegaLevels = 0, totalPerks = 0, perksUnlocked = 0, nextUnlockAt = 0;
  /// <summary>
  /// Ship level with its fraction dropped, held as float so UpdateProgress divides in floating
  /// point.
  /// </summary>
  float playerLevel;
  /// <summary>
  /// lastUpgradeTime is the Time.time of the previous single tap, used to detect a double tap.
  /// </summary>
  float BulkButtonsShowTimer, ButtonHoldDownTimer, lastUpgradeTime;
  bool disableUpgrade;
  public FleetStripState currentState => _currentState;
  public Notif.AlretType currentNotifState => notif.currentState;

  public delegate void NotifChanged();
  /// <summary>
  /// Static, so a single subscriber hears about badge changes from every strip.
  /// </summary>
  public static NotifChanged OnNotifChanged;

  /// <summary>
  /// Count of perks per stat type for this ship, built lazily by PopulatePerkStats and used to pick
  /// a perk icon background.
  /// </summary>
  Dictionary<FleetShipUpgradeStats, int> statLevelHolder;
  #region Unity Functions
  /// <summary>
  /// Hooks press and release of the action button so a long hold can open bulk buttons, and caches
  /// the floater; SetParams repeats the caching when floater is still null.
  /// </summary>
  protected override void Awake()
  {
    miniUpgradeBtn.gameObject.SetActive(false);
    megaUpgradeBtn.gameObject.SetActive(false);
    upgradeBtnEffect = ActionButton.GetComponent<ButtonTapFeedback>();
    ActionButton.ButtonDownEvent += OnPointerDownDelegate; //Buttom On Pressed and On Release
    ActionButton.ButtonUpEvent += OnPointerUpDelegate;
    ButtonHoldDownTimer = 0;
    BulkButtonsShowTimer = 0;
    lastUpgradeTime = 0;

    if (floater == null)
    {
      defaultIconPosition = icon.rectTransform.anchoredPosition;
      floater = icon.GetComponent<UIFloat>();
    }
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    // A strip enabled before SetParams has no ship yet, so there is nothing to float.
    if (attachedShip == null)
      return;
    if (attachedShip.CurrentState != FleetShipState.Locked && floater != null)
      floater.StartFloat();
  }

  void OnDisable()
  {
    base.OnDisable();
    HideBulkUpgradeButtons();
    // Killing with complete set to true runs the perk sequence to its end, so its OnComplete hides
    // the perk panel.
    if (tweener != null && tweener.IsPlaying())
    {
      StopCoroutine(ShowPerkPanel());
      tweener.Kill(true);
    }

    // The looping fades are killed without completing, leaving alphas where they stopped;
    // UpdatePerkProgressAnimation sets them again when it restarts the loop.
    if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
      NextUpgradeTweener.Kill(false);
    if (PerkHolderTweener != null && PerkHolderTweener.IsPlaying())
      PerkHolderTweener.Kill(false);
    floater.StopFloat();
    // Puts the icon back where Awake or SetParams found it.
    icon.rectTransform.anchoredPosition = defaultIconPosition;
  }

  void Update()
  {
    if (!gameObject.activeSelf)
      return;

    // Counts down the hold armed by OnPointerDownDelegate; reaching zero while still held opens
    // the bulk buttons. OnPointerUpDelegate zeroes the timer on release, so a short press never
    // reaches the call.
    if (ButtonHoldDownTimer > 0)
    {
      ButtonHoldDownTimer -= Time.deltaTime;

      if (ButtonHoldDownTimer <= 0)
        ShowBulkUpgradeButtons();
    }

    // Bulk buttons close on their own after BulkButtonsShowDuration seconds.
    if (BulkButtonsShowTimer > 0)
    {
      BulkButtonsShowTimer -= Time.deltaTime;
      if (BulkButtonsShowTimer <= 0)
        HideBulkUpgradeButtons();
    }

    // The trailing bar moves by a step proportional to the gap, closing about 2.5 times the
    // remaining gap per second and slowing as it nears: a gap of 0.4 at 60 fps gives a step of
    // 0.0167 × 0.4 × 2.5 ≈ 0.0167. A lower fill, as when progress restarts for the next milestone,
    // is copied at once.
    if (upgradeProgress.fillAmount > lateUpgradeProgress.fillAmount)
      lateUpgradeProgress.fillAmount = Mathf.MoveTowards(lateUpgradeProgress.fillAmount, upgradeProgress.fillAmount, Time.deltaTime * (upgradeProgress.fillAmount - lateUpgradeProgress.fillAmount) * 2.5f);
    else if (upgradeProgress.fillAmount < lateUpgradeProgress.fillAmount)
      lateUpgradeProgress.fillAmount = upgradeProgress.fillAmount;

    // The repair text is rewritten every frame while deactivated, keeping it in step with
    // RepairCost.
    if (_currentState == FleetStripState.Deactivated)
      UpdateRepairData();
  }
  #endregion
  /// <summary>
  /// A null argument keeps the ship attached earlier. Must run before Init, which subscribes on
  /// attachedShip.
  /// </summary>
  public override void SetParams(object shipToAttach)
  {
    if (shipToAttach != null)
      attachedShip = (FleetShip)shipToAttach;

    icon.sprite = attachedShip.Icon;
    // totalPerks counts the level milestones; UpdatePerkData and UpdateProgress compare
    // perksUnlocked against it.
    totalPerks = attachedShip.CommonConfig.FleetUpgradeMilestones.Length;
    UpdateStaticText();
    InfoIndicator.gameObject.SetActive(false);

    if (floater == null)
    {
      defaultIconPosition = icon.rectTransform.anchoredPosition;
      floater = icon.GetComponent<UIFloat>();
    }

    if (attachedShip.CurrentState != FleetShipState.Locked)
      floater.StartFloat();

    // Each call adds a new box to the scroller and wires its buttons back here: main button to
    // OnActionButtonPressed, bulk buttons to MiniUpgrade and MegaUpgrade, info button to
    // ShowFleetInfo.
    infoBox = FleetManager.Instance.scroller.AddBox();
    infoBox.Init();
    infoBox.SetCallback(OnActionButtonPressed);
    infoBox.SetCallbacks(MiniUpgrade, MegaUpgrade, ShowFleetInfo);
    // When the box opens its extra buttons, bulk costs are recomputed against current gold.
    infoBox.OnShowButtons += CalculateBulkUpgrades;
    infoBox.icon.sprite = icon.sprite;
  }

  /// <summary>
  /// Subscribes to every event that can change what the strip shows, then evaluates once. Gold
  /// changes only re-evaluate the state; unlocks, level changes, promotions and technology changes
  /// also refresh texts; perk unlocks and promotions also refresh milestones.
  /// </summary>
  public void Init()
  {
    Currency.CurrencyChanged CurrencyChanged = Evaluate;
    CurrencyManager.Instance.Gold.OnCurrencyChangedEvent += CurrencyChanged;

    FleetManager.Instance.OnUnlockShipEvent += UpdateLevelData;
    attachedShip.LevelData.LevelChangedEvent += UpdateLevelData;

    attachedShip.OnPerkUnlockedEvent += UpdatePerkData;
    attachedShip.OnShipPromotionEvent += UpdatePerkData;
    attachedShip.OnShipPromotionEvent += UpdateLevelData;
    Technology.TechResearchedEvent += UpdateLevelData;
    Technology.TechLeveledEvent += UpdateLevelData;
    Technology.FleetDmgChanged += UpdateLevelData;

    Evaluate();
    UpdateVisuals();
  }

  /// <summary>
  /// Returns timers and bulk buttons to idle; nextUnlockAt stays -1 until UpdatePerkData, reached
  /// through UpdateVisuals, reads the milestone again.
  /// </summary>
  public void Reset()
  {
    HideBulkUpgradeButtons();
    nextUnlockAt = -1;
    ButtonHoldDownTimer = 0;
    BulkButtonsShowTimer = 0;
    lastUpgradeTime = 0;
    UpdateVisuals();
  }

  /// <summary>
  /// Compares the displayed gold Gold.Visual with the cost of the ship's next step and picks the
  /// strip state. For example a Normal ship with 1,200 visible gold and a NextUpgradeCost of 1,000
  /// becomes CanLevelUp and gets bulk costs computed; at 900 gold it becomes Unlocked and bulk
  /// buttons close.
  /// </summary>
  protected override void Evaluate()
  {
    if (attachedShip == null)
      return;

    double visibleGold = (double)CurrencyManager.Instance.Gold.Visual;

    switch (attachedShip.CurrentState)
    {
      case FleetShipState.Locked:
        // Locked ships past FleetManager.visibleShipsInUI become Hidden, and UpdateLevelData shows
        // their cost and DPS as ??.
        if (attachedShip.ShipIndex <= FleetManager.visibleShipsInUI)
        {
          if (visibleGold >= (double)attachedShip.NextUpgradeCost)
          {
            SetState(FleetStripState.Unlockable);
            // CalculateBulkUpgrades only opens buttons here if the info box shows its extra
            // buttons, since its timer path excludes Locked ships.
            CalculateBulkUpgrades();
          }
          else
          {
            SetState(FleetStripState.Locked);
            HideBulkUpgradeButtons();
          }
        }
        else
        {
          SetState(FleetStripState.Hidden);
        }
        break;
      case FleetShipState.Normal:
        if (visibleGold >= (double)attachedShip.NextUpgradeCost)
        {
          SetState(FleetStripState.CanLevelUp);
          CalculateBulkUpgrades();
        }
        else
        {
          SetState(FleetStripState.Unlocked);
          HideBulkUpgradeButtons();
        }
        break;
      // Perk and promotion steps are single purchases, so bulk buttons are closed in these states.
      case FleetShipState.PerkUpgrade:
        if (visibleGold >= (double)attachedShip.NextMilestoneCost)
          SetState(FleetStripState.CanUpgrade);
        else
          SetState(FleetStripState.Perk);
        HideBulkUpgradeButtons();
        break;
      case FleetShipState.Promotion:
        if (visibleGold >= (double)attachedShip.PromotionCost)
          SetState(FleetStripState.CanPromote);
        else
          SetState(FleetStripState.ToBePromoted);
        HideBulkUpgradeButtons();
        break;
      case FleetShipState.Deactivated:
        SetState(FleetStripState.Deactivated);
        HideBulkUpgradeButtons();
        break;
      case FleetShipState.Maxed:
        SetState(FleetStripState.Maxed);
        HideBulkUpgradeButtons();
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Works out how many levels current gold buys in one go and fills both the strip's and the info
  /// box's bulk buttons. It does so only while bulk buttons are requested, by the running timer on
  /// an unlocked ship or by the info box showing extra buttons; otherwise it closes them.
  /// </summary>
  void CalculateBulkUpgrades()
  {
    if (attachedShip.CurrentState == FleetShipState.PerkUpgrade || attachedShip.CurrentState == FleetShipState.Promotion)
    {
      infoBox.SetMiniBtnState(false);
      infoBox.SetMegaBtnState(false);
      return;
    }

    if ((BulkButtonsShowTimer > 0 && attachedShip.CurrentState != FleetShipState.Locked) || (infoBox != null && infoBox.isShowingExtraButtons))
    {
      // Six to ten affordable levels show only the mini button, buying all of them; above ten,
      // mini buys a fixed tier and mega buys everything. 250 levels give mini +100 and mega +250,
      // 40 give mini +10 and mega +40, five or fewer close the buttons.
      possibleLevels = attachedShip.MaxUpgradeLevelsPossible();
      // if player cannot afford x10 upgrade, then do not display bulk upgrade buttons
      if (possibleLevels > 5)
      {

        miniUpgradeBtn.gameObject.SetActive(true);
        miniUpgradeBtn.interactable = true;
        infoBox.SetMiniBtnState(true);

        if (possibleLevels <= 10)
        {
          megaUpgradeBtn.gameObject.SetActive(false);
          megaUpgradeBtn.interactable = false;
          infoBox.SetMegaBtnState(false);

          costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
          costForMega = 0;

          possibleMiniLevels = possibleLevels;
          possibleMegaLevels = 0;
        }
        else
        {
          megaUpgradeBtn.gameObject.SetActive(true);
          megaUpgradeBtn.interactable = true;
          infoBox.SetMegaBtnState(true);

          // The mini tier is 10, 100 or 1000, always strictly below possibleLevels: 100 affordable
          // levels give 10, 101 give 100.
          if (possibleLevels <= 100)
            possibleMiniLevels = 10;
          else if (possibleLevels <= 1000)
            possibleMiniLevels = 100;
          else
            possibleMiniLevels = 1000;
          possibleMegaLevels = possibleLevels;

          costForMega = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
          costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleMiniLevels);
        }

        // Costs carry the gold sprite; the info box copies the same cost strings and shows counts
        // as multipliers. In the six-to-ten case the hidden mega texts read 0.
        miniUpgradeCost.text = "<sprite=1>" + ((double)costForMini).DoubleToFormattedString();
        miniUpgradeLevels.text = "Level +" + possibleMiniLevels;
        megaUpgradeCost.text = "<sprite=1>" + ((double)costForMega).DoubleToFormattedString();
        megaUpgradeLevels.text = "Level +" + possibleMegaLevels;
        infoBox.miniUpgradeCost.text = miniUpgradeCost.text;
        infoBox.megaUpgradeCost.text = megaUpgradeCost.text;
        infoBox.miniUpgradeAmount.text = "x" + possibleMiniLevels;
        infoBox.megaUpgradeAmount.text = "x" + possibleMegaLevels;
      }
      else
      {
        HideBulkUpgradeButtons();
      }
    }
    else
    {
      HideBulkUpgradeButtons();
    }
  }

  protected override void UpdateVisuals()
  {
    UpdateStaticText();
    UpdateLevelData();
    UpdatePerkData();
  }

  /// <summary>
  /// Applies a strip state to the strip and its info box. Returns at once when unchanged, so
  /// sprites and colors change only on transitions, while UpdateLevelData rewrites texts on every
  /// refresh. Locked, Unlockable and Hidden count as disabled: grey tab and icon, description shown
  /// in place of level, DPS and next-upgrade text.
  /// </summary>
  void SetState(FleetStripState newState)
  {
    if (_currentState == newState || attachedShip == null)
      return;

    BottomPanel visuals = Singleton<UIManager>.Instance.bottomPanel;
    bool isDisabled = newState == FleetStripState.Locked || newState == FleetStripState.Unlockable || newState == FleetStripState.Hidden;
    bool isEnabled = newState != FleetStripState.Locked && newState != FleetStripState.Unlockable && newState != FleetStripState.Hidden;

    ShipDescription.gameObject.SetActive(isDisabled);
    infoBtn.interactable = isEnabled;
    ShipLevel.gameObject.SetActive(isEnabled);
    ShipDamage.gameObject.SetActive(isEnabled);
    NextUpgrade.gameObject.SetActive(isEnabled);
    // The green badge appears only when a locked ship becomes affordable.
    notif.gameObject.SetActive(newState == FleetStripState.Unlockable);


    tabBg.sprite = isDisabled ? visuals.disabledTab : visuals.activeTab;
    icon.color = isDisabled ? visuals.disabledColor : Color.white;
    iconBg.color = isDisabled ? visuals.disabledColor : visuals.activeColor;
    progressHolder.color = isDisabled ? visuals.disabledColor : Color.white;

    infoBox.icon.color = isDisabled ? visuals.disabledColor : Color.white;
    infoBox.lvlHolder.color = isDisabled ? visuals.contextualLevelLock : visuals.contextualLevelOpen;
    infoBox.lvlTxt.gameObject.SetActive(!isDisabled);
    infoBox.lockImg.SetActive(isDisabled);
    infoBox.bonus_mode.SetActive(false);
    promotionIndicator.gameObject.SetActive(attachedShip.LevelData.PromotionLevel > 0);
    infoBox.promotion_icon.gameObject.SetActive(attachedShip.LevelData.PromotionLevel > 0);

    // Badge state is captured before the switch so OnNotifChanged fires only when it actually
    // changes.
    Notif.AlretType currentAlert = notif.currentState;

    switch (newState)
    {
      case FleetStripState.Hidden:
        ActionButton.interactable = false;
        ActionButtonImage.sprite = visuals.disabledButton;
        upgradeProgress.fillAmount = 0;

        infoBox.btnTexture.sprite = visuals.contextualPanel.disabledButton;
        infoBox.bg.sprite = visuals.contextualPanel.disabledBox;
        infoBox.bg.color = Color.white;
        infoBox.btnTexture.gameObject.SetActive(false);

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);
        break;
      case FleetStripState.Locked:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.disabledButton;
        upgradeProgress.fillAmount = 0;

        infoBox.btnTexture.sprite = visuals.contextualPanel.disabledButton;
        infoBox.bg.sprite = visuals.contextualPanel.disabledBox;
        infoBox.bg.color = Color.white;
        infoBox.icon.color = visuals.contextualPanel.disabledColor;
        infoBox.btnTexture.gameObject.SetActive(true);

        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();
        newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_UNLOCK") + "</color>\n+" + attachedShip.GetDPSChange().DoubleToFormattedString() + "<color=#D4D4D4FF> DPS";
        infoBox.btnTxt.text = upgradeCostTxt.text;

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);
        break;
      case FleetStripState.Unlockable:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.activeButton;
        upgradeProgress.fillAmount = 0;

        infoBox.btnTexture.sprite = visuals.contextualPanel.activeButton;
        infoBox.bg.sprite = visuals.contextualPanel.normalBox;
        infoBox.bg.color = visuals.disabledColor;
        infoBox.btnTexture.gameObject.SetActive(true);

        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();
        newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_UNLOCK") + "</color>\n+" + attachedShip.GetDPSChange().DoubleToFormattedString() + "<color=#D4D4D4FF> DPS";
        infoBox.btnTxt.text = upgradeCostTxt.text;

        notif.Show(Notif.AlretType.Green);
        infoBox.notif.Show(Notif.AlretType.Green);
        break;
      case FleetStripState.Unlocked:
      // These three states share the inactive-button look; Unlocked keeps any open bulk buttons,
      // ToBePromoted and Maxed close them.
      case FleetStripState.ToBePromoted:
      case FleetStripState.Maxed:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.disabledButton;

        infoBox.btnTexture.sprite = visuals.contextualPanel.disabledButton;
        infoBox.bg.sprite = visuals.contextualPanel.normalBox;
        infoBox.bg.color = Color.white;
        infoBox.btnTexture.gameObject.SetActive(true);

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);

        if (newState != FleetStripState.Unlocked)
        {
          HideBulkUpgradeButtons();
          infoBox.HideBulkButtons();
        }
        break;
      case FleetStripState.Perk:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.disabledButton;

        infoBox.btnTexture.sprite = visuals.contextualPanel.disabledButton;
        infoBox.bg.sprite = visuals.contextualPanel.perkBox;
        infoBox.bg.color = Color.white;
        infoBox.btnTexture.gameObject.SetActive(true);
        infoBox.bonus_mode.SetActive(false);

        // A pending perk shows the upcoming perk's icon and background in the info box.
        ShowPerkOnInfoBox();

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);

        HideBulkUpgradeButtons();
        infoBox.HideBulkButtons();
        break;
      case FleetStripState.CanLevelUp:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.activeButton;

        infoBox.btnTexture.sprite = visuals.contextualPanel.activeButton;
        infoBox.bg.sprite = visuals.contextualPanel.normalBox;
        infoBox.bg.color = Color.white;
        infoBox.btnTexture.gameObject.SetActive(true);

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);
        break;
      case FleetStripState.CanUpgrade:
      case FleetStripState.CanPromote:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.perkButton;

        infoBox.btnTexture.sprite = visuals.contextualPanel.perkButton;
        infoBox.bg.sprite = visuals.contextualPanel.perkBox;
        infoBox.bg.color = Color.white;
        infoBox.btnTexture.gameObject.SetActive(true);

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);

        HideBulkUpgradeButtons();
        infoBox.HideBulkButtons();

        // Only perk purchases show a perk icon; promotions keep bonus_mode off as set above.
        if (newState == FleetStripState.CanUpgrade)
        {
          ShowPerkOnInfoBox();
        }
        break;
      case FleetStripState.Deactivated:
        ActionButton.interactable = true;
        ActionButtonImage.sprite = visuals.redButton;

        infoBox.btnTexture.sprite = visuals.contextualPanel.redButton;
        infoBox.bg.sprite = visuals.contextualPanel.repairBox;
        infoBox.bg.color = Color.white;
        infoBox.btnTexture.gameObject.SetActive(true);
        UpdateRepairData();

        notif.Show(Notif.AlretType.None);
        infoBox.notif.Show(Notif.AlretType.None);
        break;
    }

    // The info box's button mirrors the interactability chosen in the switch.
    infoBox.actionButton.interactable = ActionButton.interactable;
    // Stored only after the switch, so code called inside it still sees the previous state.
    _currentState = newState;
    if (notif.currentState != currentAlert)
      if (OnNotifChanged != null)
        OnNotifChanged();
  }

  void UpdateStaticText()
  {
    if (attachedShip == null)
      return;
    ShipName.text = Language.Get(attachedShip.Name);
    ShipDescription.text = Language.Get(attachedShip.Description);
  }

  /// <summary>
  /// Re-evaluates first so the switch below formats cost and DPS text for the current state, then
  /// writes level, DPS and promotion texts and updates the bar.
  /// </summary>
  void UpdateLevelData()
  {
    if (attachedShip == null)
      return;
    Evaluate();

    // The int cast drops any fraction of CurrentLevel before it is shown and used in
    // UpdateProgress.
    playerLevel = (int)attachedShip.LevelData.CurrentLevel;
    ShipLevel.text = Language.Get("INFO_LVL") + " " + playerLevel;
    ShipDamage.text = "DPS: " + attachedShip.GetCurrentShipDPS().DoubleToFormattedString();
    PromotionLevel.text = "Promotion Level: " + attachedShip.LevelData.PromotionLevel;

    switch (_currentState)
    {
      case FleetStripState.Hidden:
        upgradeCostTxt.text = "??";
        newDPSTxt.text = "??";
        break;
      case FleetStripState.Locked:
        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();
        newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_UNLOCK") + "</color>\n+" + attachedShip.GetDPSChange().DoubleToFormattedString() + "<color=#D4D4D4FF> DPS";
        break;
      case FleetStripState.Unlockable:
        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();
        newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_UNLOCK") + "</color>\n+" + attachedShip.GetDPSChange().DoubleToFormattedString() + "<color=#D4D4D4FF> DPS";
        break;
      case FleetStripState.Unlocked:
      case FleetStripState.CanLevelUp:
        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();
        newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_LVL_UP") + "</color>\n+" + attachedShip.GetDPSChange().DoubleToFormattedString() + "<color=#D4D4D4FF> DPS";
        UpdateProgress();
        break;
      case FleetStripState.Perk:
      case FleetStripState.CanUpgrade:
        newDPSTxt.text = Language.Get("INFO_UPGRADE");
        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextMilestoneCost).DoubleToFormattedString();
        // UnlockedPerksThisPromotion indexes the next perk; once it reaches Perks.Count the next
        // step is promotion. Amount is a fraction, so 0.05 reads as +5%.
        if (attachedShip.UnlockedPerksThisPromotion < attachedShip.Perks.Count)
          NextUpgrade.text = "<color=#F0B956FF>+" + (float)attachedShip.Perks[attachedShip.UnlockedPerksThisPromotion].Amount * 100f + "% " + FleetManager.Instance.GetFleetPerkDescription(attachedShip.Perks[attachedShip.UnlockedPerksThisPromotion].statType);
        else
          NextUpgrade.text = "PROMOTION";
        break;
      case FleetStripState.ToBePromoted:
      case FleetStripState.CanPromote:
        upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.PromotionCost).DoubleToFormattedString();
        newDPSTxt.text = "PROMOTION";
        NextUpgrade.text = "PROMOTION";
        break;
      case FleetStripState.Maxed:
        upgradeCostTxt.text = "MAX";
        newDPSTxt.text = "Max fleet level reached";
        NextUpgrade.text = "Max fleet level reached";
        break;
    }
    // Whatever the state, the info box button repeats the strip's cost text.
    infoBox.btnTxt.text = upgradeCostTxt.text;
    infoBox.lvlTxt.text = attachedShip.LevelData.CurrentLevel.ToString();
    UpdateProgress();
  }

  /// <summary>
  /// Writes the repair cost and label only when the stored state is already Deactivated.
  /// </summary>
  public void UpdateRepairData()
  {
    if (attachedShip == null)
      return;
    if (_currentState != FleetStripState.Deactivated)
      return;

    upgradeCostTxt.text = "<sprite=1>" + attachedShip.RepairCost.DoubleToFormattedString();
    newDPSTxt.text = "REPAIR";
    infoBox.btnTxt.text = "REPAIR";
  }

  /// <summary>
  /// Reads how many perks this promotion has unlocked, sets the next milestone level or the
  /// promotion text, and colors markers: with three milestones and one perk unlocked, marker 0 is
  /// white, 1 and 2 black. UpdateLevelData afterwards overwrites NextUpgrade in perk, promotion and
  /// maxed states.
  /// </summary>
  public void UpdatePerkData()
  {
    if (attachedShip == null)
      return;
    Evaluate();

    perksUnlocked = attachedShip.UnlockedPerksThisPromotion;

    if (perksUnlocked < totalPerks)
    {
      nextUnlockAt = attachedShip.CommonConfig.FleetUpgradeMilestones[perksUnlocked];
      NextUpgrade.text = Language.Get("INFO_UPGRADE_AT") + ". <b><color=white>" + nextUnlockAt;
    }
    else
      NextUpgrade.text = "Promotion at Lvl. <b><color=white>" + attachedShip.CommonConfig.PromotionLevelMilestone;

    FleetManager manager = FleetManager.Instance;
    for (int i = 0; i < totalPerks; ++i)
    {
      if (i < attachedShip.UnlockedPerksThisPromotion)
        perkMarkers[i].sprite = manager.perkMarker_White;
      else
        perkMarkers[i].sprite = manager.perkMarker_Black;
    }

    UpdateLevelData();
    UpdateProgress();
  }

  /// <summary>
  /// Fills the bar from the previous milestone to the next. Before the first perk it is level over
  /// first milestone: level 15 of 25 gives 0.6. Later, milestones 25, 50, 100 with one perk
  /// unlocked and level 30 give (30 − 25) / (50 − 25) = 0.2. With all perks unlocked the fill is
  /// left as it was.
  /// </summary>
  void UpdateProgress()
  {
    if (perksUnlocked == 0)
      upgradeProgress.fillAmount = playerLevel / nextUnlockAt;
    else if (attachedShip.UnlockedPerksThisPromotion < totalPerks)
    {
      int startingPoint = attachedShip.CommonConfig.FleetUpgradeMilestones[perksUnlocked - 1];
      upgradeProgress.fillAmount = (playerLevel - startingPoint) / (nextUnlockAt - startingPoint);
    }

    // Levels past a milestone whose perk is not yet bought would exceed 1, so the fill is capped.
    if (upgradeProgress.fillAmount > 1)
      upgradeProgress.fillAmount = 1;

    // The trailing bar drops in the same frame instead of on the next Update.
    if (upgradeProgress.fillAmount == 0)
      lateUpgradeProgress.fillAmount = 0;

  }

  /// <summary>
  /// Chooses between the next-upgrade text, the perk markers, or a loop alternating them. From the
  /// second-to-last perk on only markers show; a locked ship or one waiting on a perk purchase
  /// shows only the text; otherwise the two cross-fade.
  /// </summary>
  public void UpdatePerkProgressAnimation()
  {
    if (perksUnlocked >= totalPerks - 1)
    {
      NextUpgrade.alpha = 0;
      perkMarkerHolder.alpha = 1;
      if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
        NextUpgradeTweener.Kill(false);
      if (PerkHolderTweener != null && PerkHolderTweener.IsPlaying())
        PerkHolderTweener.Kill(false);
      return;
    }

    if (attachedShip.CurrentState == FleetShipState.Locked || attachedShip.CurrentState == FleetShipState.PerkUpgrade || attachedShip.CurrentState == FleetShipState.PerkUpgrade)
    {
      NextUpgrade.alpha = 1;
      perkMarkerHolder.alpha = 0;
      if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
        NextUpgradeTweener.Kill(false);
      if (PerkHolderTweener != null && PerkHolderTweener.IsPlaying())
        PerkHolderTweener.Kill(false);
      return;
    }

    // A running loop is left alone, so repeated calls do not restart it.
    if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
      return;

    NextUpgrade.alpha = 1;
    perkMarkerHolder.alpha = 0;

    // Each cycle waits 5 s, fades the text out in 0.5 s, waits 5 s and fades it back in 0.5 s; the
    // marker sequence does the opposite on the same timing, and both repeat forever.
    NextUpgradeTweener = DOTween.Sequence();
    NextUpgradeTweener.Append(NextUpgrade.DOFade(0, 0.5f).SetDelay(5));
    NextUpgradeTweener.Append(NextUpgrade.DOFade(1, 0.5f).SetDelay(5));
    NextUpgradeTweener.SetLoops(-1);

    PerkHolderTweener = DOTween.Sequence();
    PerkHolderTweener.Append(perkMarkerHolder.DOFade(1, 0.5f).SetDelay(5));
    PerkHolderTweener.Append(perkMarkerHolder.DOFade(0, 0.5f).SetDelay(5));
    PerkHolderTweener.SetLoops(-1);
  }

  /// <summary>
  /// Gold.Decrement callback for a locked ship: adds it to the fleet, grants one level, starts
  /// float and effects, and raises OnUnlockShipEvent, which Init subscribed to UpdateLevelData on
  /// each initialized strip.
  /// </summary>
  void UnlockShip()
  {
    FleetManager.Instance.AddToFleet(attachedShip);
    attachedShip.UpgradeShip(1);
    AnalyticsHandler.Instance.RaiseAnalyticsEvent("ShipEvent:Timeline_" + ResearchHandler.Instance.ResearchLevel + ":Fleet_" + attachedShip.ShipIndex + ":Unlocked");
    floater.StartFloat();
    AnimateIcon();
    ShowBuffFeedback(icon.sprite, "Ship Unlocked", Language.Get(attachedShip.Name));
    if (FleetManager.Instance.OnUnlockShipEvent != null)
      FleetManager.Instance.OnUnlockShipEvent();
  }

  void UpgradeShip()
  {
    // Read before the upgrade, so the feedback shows the damage this level adds.
    double oldVal = attachedShip.GetDPSChange();

    // Analytics
    int am = (int)attachedShip.LevelData.CurrentLevel;
    // Promoted ships log level plus 500, so level 42 after a promotion is logged as
    // Upgrade_Lvl_542.
    if (attachedShip.LevelData.PromotionLevel > 0)
      am = am + 500;
    AnalyticsHandler.Instance.RaiseAnalyticsEvent("ShipEvent:Timeline_" + ResearchHandler.Instance.ResearchLevel + ":Fleet_" + attachedShip.ShipIndex + ":Upgrade_Lvl_" + am);
    // Analytics

    attachedShip.UpgradeShip(1);
    AnimateIcon();
    // The progress passed is the bar fill, or -1 once every perk of this promotion is unlocked.
    ShowBuffFeedback(icon.sprite, "Level Up: Lv." + playerLevel, "Damage <b>+" + oldVal.DoubleToFormattedString(), perksUnlocked >= totalPerks ? -1 : upgradeProgress.fillAmount);
    upgradeBtnEffect.ShowTapEffect();
  }

  /// <summary>
  /// Gold.Decrement callback for a milestone purchase.
  /// </summary>
  void UpgradeNextPerk()
  {
    attachedShip.UnlockNextPerk();
    lateUpgradeProgress.fillAmount = 0;
    // Coroutines cannot start on an inactive object, so the pop-up is skipped when the strip is
    // hidden; the buff message still appears.
    if (gameObject.activeInHierarchy)
    {
      AnimateIcon();
      StartCoroutine(ShowPerkPanel());
    }
    BufflElement buff = Singleton<UIManager>.Instance.feedbackHandler.buffPanel.SpawnBuffElement();
    // UnlockNextPerk has already advanced the count, so the perk just bought sits at index count −
    // 1. This uses a fresh element rather than the reused buffFeedback.
    buff.Show(icon.sprite, "Bonus Unlocked", "<b>" + (float)attachedShip.Perks[attachedShip.UnlockedPerksThisPromotion - 1].Amount * 100f + "% </b>" + FleetManager.Instance.GetFleetPerkDescription(attachedShip.Perks[attachedShip.UnlockedPerksThisPromotion - 1].statType), -1f);
    if (FleetManager.Instance.OnUnlockShipUpgradeEvent != null)
      FleetManager.Instance.OnUnlockShipUpgradeEvent();
  }

  /// <summary>
  /// Gold.Decrement callback for a promotion; UpdatePerkData then reloads milestones for the new
  /// promotion.
  /// </summary>
  void Promote()
  {
    attachedShip.Promote();
    lateUpgradeProgress.fillAmount = 0;

    AnimateIcon();
    ShowBuffFeedback(icon.sprite, "Ship Promoted", "to Lvl.<b>" + attachedShip.LevelData.PromotionLevel, -1);
    UpdatePerkData();
    if (FleetManager.Instance.OnUnlockShipUpgradeEvent != null)
      FleetManager.Instance.OnUnlockShipUpgradeEvent();
  }

  /// <summary>
  /// Spawns a pooled copy of upgradeEffect over the icon with its sprite and color, grows it to 3×
  /// in 0.25 s while fading over 0.3 s, and returns it to UIPool after 0.4 s, once both tweens end.
  /// </summary>
  void AnimateIcon()
  {
    Transform instance = PoolManager.Pools["UIPool"].Spawn(upgradeEffect);
    Image img = instance.GetComponent<Image>();
    RectTransform rect = instance.GetComponent<RectTransform>();
    instance.SetParent(transform);

    img.sprite = icon.sprite;
    img.color = icon.color;
    rect.position = icon.transform.position;
    rect.localScale = Vector3.one;

    img.DOFade(0, 0.3f);
    rect.DOScale(Vector3.one * 3.0f, 0.25f);
    PoolManager.Pools["UIPool"].Despawn(instance, 0.4f);
  }

  /// <summary>
  /// Pop-up for the perk just unlocked, its background chosen by how many of the ship's perks share
  /// the stat type. Waits for an earlier pop-up to finish, else one frame, then scales in, fades
  /// icon and text, holds 1 s, scales out and hides the panel.
  /// </summary>
  IEnumerator ShowPerkPanel()
  {
    FleetShipUpgradePerk perk = attachedShip.Perks[attachedShip.UnlockedPerksThisPromotion - 1];

    string desc = "<b><color=white>+" + (float)perk.Amount * 100f + "% </color></b>" + FleetManager.Instance.GetFleetPerkDescription(perk.statType);
    // Local icon and iconBg shadow the fields of the same names; the strip's own icon is
    // untouched.
    Sprite icon = FleetManager.Instance.GetFleetPerkIcon(perk.statType);
    Sprite iconBg = null;

    if (statLevelHolder == null)
      PopulatePerkStats();
    int level = statLevelHolder[perk.statType];
    iconBg = FleetManager.Instance.Config.AllStatIconData.GetBackground(level);

    if (tweener != null && tweener.IsPlaying())
    {
      WaitUntil wait = new WaitUntil(() => !tweener.IsPlaying());
      yield return wait;
    }
    else
      yield return null;

    perkTxt.text = desc;
    perkIcon.sprite = icon;
    perkIconBG.sprite = iconBg;

    perkPanel.localScale = Vector2.zero;
    perkIconHolder.alpha = 0;
    perkTxt.alpha = 0;
    perkPanel.gameObject.SetActive(true);

    tweener = DOTween.Sequence();
    tweener.Append(perkPanel.DOScale(Vector2.one, 0.25f).SetEase(Ease.InOutExpo));
    tweener.Append(perkIconHolder.DOFade(1, 0.25f));
    tweener.Append(perkTxt.DOFade(1, 0.5f));
    tweener.Append(perkPanel.DOScale(Vector2.zero, 0.15f).SetEase(Ease.InOutExpo).SetDelay(1));
    tweener.OnComplete(() => { perkPanel.gameObject.SetActive(false); });
  }

  /// <summary>
  /// Counts perks per stat type: types A, B, A give A 2 and B 1. Built once when first needed and
  /// reused afterwards.
  /// </summary>
  void PopulatePerkStats()
  {
    statLevelHolder = new Dictionary<FleetShipUpgradeStats, int>();
    for (int i = 0; i < attachedShip.Perks.Count; i++)
    {
      if (statLevelHolder.ContainsKey(attachedShip.Perks[i].statType))
        statLevelHolder[attachedShip.Perks[i].statType] += 1;
      else
        statLevelHolder.Add(attachedShip.Perks[i].statType, 1);
    }
  }

  /// <summary>
  /// Opens the bulk buttons for BulkButtonsShowDuration seconds, except during perk and promotion
  /// steps or while already open.
  /// </summary>
  void ShowBulkUpgradeButtons()
  {
    if (attachedShip.CurrentState == FleetShipState.PerkUpgrade || attachedShip.CurrentState == FleetShipState.Promotion || BulkButtonsShowTimer > 0.0f)
      return;

    BulkButtonsShowTimer = BulkButtonsShowDuration;

    disableUpgrade = true;
    // Invoking the static event first closes bulk buttons on other strips; subscribing only
    // afterwards keeps this strip from closing its own. Handlers unsubscribing during the call is
    // fine, as invocation runs over the list as it was when started.
    if (OnShowBulkEvent != null)
      OnShowBulkEvent();
    OnShowBulkEvent += HideBulkUpgradeButtons;

    // Evaluate calls CalculateBulkUpgrades in affordable states, which now sees the running timer
    // and fills in costs.
    Evaluate();
  }

  /// <summary>
  /// Closes both bulk buttons here and in the info box, clears timer and costs, and leaves the
  /// static event; removing a handler that is not subscribed does nothing.
  /// </summary>
  void HideBulkUpgradeButtons()
  {
    BulkButtonsShowTimer = 0f;
    disableUpgrade = false;
    miniUpgradeBtn.gameObject.SetActive(false);
    miniUpgradeBtn.interactable = false;
    megaUpgradeBtn.gameObject.SetActive(false);
    megaUpgradeBtn.interactable = false;
    infoBox.SetMiniBtnState(false);
    infoBox.SetMegaBtnState(false);
    costForMini = costForMega = 0;
    possibleMiniLevels = possibleMegaLevels = 0;

    OnShowBulkEvent -= HideBulkUpgradeButtons;
  }

  /// <summary>
  /// Buys possibleMiniLevels levels at the price CalculateBulkUpgrades computed. The price is
  /// copied first so the charge is that amount even if handlers reached from UpgradeShip clear or
  /// recompute costForMini.
  /// </summary>
  public void MiniUpgrade()
  {
    ObscuredDouble cost = costForMini;
    attachedShip.UpgradeShip(possibleMiniLevels);
    CurrencyManager.Instance.Gold.Decrement(cost);
    AnimateIcon();
    AudioManager.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
  }

  /// <summary>
  /// Same as MiniUpgrade for the mega amount and cost.
  /// </summary>
  public void MegaUpgrade()
  {
    ObscuredDouble cost = costForMega;
    attachedShip.UpgradeShip(possibleMegaLevels);
    CurrencyManager.Instance.Gold.Decrement(cost);
    AnimateIcon();
    AudioManager.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);

  }

  /// <summary>
  /// A press while bulk buttons are open does not re-arm the hold; otherwise holding for
  /// ButtonHoldDownDuration opens them through Update.
  /// </summary>
  void OnPointerDownDelegate(PointerEventData data)
  {
    if (BulkButtonsShowTimer > 0)
    {
      disableUpgrade = false;
      return;
    }

    ButtonHoldDownTimer = ButtonHoldDownDuration;
  }

  void OnPointerUpDelegate(PointerEventData data)
  {
    ButtonHoldDownTimer = 0;
  }

  /// <summary>
  /// Pays for the ship's next step by handing the matching action to Gold.Decrement as a callback.
  /// For locked and normal ships a tap within 1 s of the previous one opens bulk buttons on strip
  /// and info box: taps at 10.2 s and 10.9 s do, taps 1.5 s apart do not. Deactivated ships open
  /// the repair pop-up instead.
  /// </summary>
  public void OnActionButtonPressed()
  {
    switch (attachedShip.CurrentState)
    {
      case FleetShipState.Locked:
        CurrencyManager.Instance.Gold.Decrement(attachedShip.NextUpgradeCost, UnlockShip);
        if (Time.time - lastUpgradeTime < 1f)
        {
          infoBox.ShowBulkButtons();
          ShowBulkUpgradeButtons();
        }
        // Recorded after the check, so each tap is compared with the one before it.
        lastUpgradeTime = Time.time;
        break;
      case FleetShipState.Normal:
        CurrencyManager.Instance.Gold.Decrement(attachedShip.NextUpgradeCost, UpgradeShip);
        if (Time.time - lastUpgradeTime < 1f)
        {
          infoBox.ShowBulkButtons();
          ShowBulkUpgradeButtons();
        }
        lastUpgradeTime = Time.time;
        break;
      case FleetShipState.PerkUpgrade:
        CurrencyManager.Instance.Gold.Decrement(attachedShip.NextMilestoneCost, UpgradeNextPerk);
        break;
      case FleetShipState.Promotion:
        CurrencyManager.Instance.Gold.Decrement(attachedShip.PromotionCost, Promote);
        break;
      case FleetShipState.Deactivated:
        PopUpManager.Instance.ShowRepairPopup(attachedShip);
        break;
      default:
        break;
    }
    Evaluate();
  }

  /// <summary>
  /// Opens the ship's detail panel; DOKill(true) completes the hint tween, whose OnComplete hides
  /// the indicator.
  /// </summary>
  public void ShowFleetInfo()
  {
    FleetManager.Instance.scroller.ShowFleetPanel(attachedShip);
    InfoIndicator.DOKill(true);
    HideBulkUpgradeButtons();
    infoBox.HideBulkButtons();
  }

  /// <summary>
  /// Pulses the hint: six yoyo loops of 1.5 s toward full alpha and back, 9 s in all, ending at its
  /// starting alpha before being hidden.
  /// </summary>
  public void ShowInfoMessage()
  {
    InfoIndicator.gameObject.SetActive(true);
    InfoIndicator.DOFade(1, 1.5f).SetLoops(6, LoopType.Yoyo)
    .OnComplete(() => InfoIndicator.gameObject.SetActive(false));
  }

  /// <summary>
  /// Keeps one feedback element per strip: the first call spawns it, later calls update its text
  /// while it lives, so rapid upgrades refresh one message instead of stacking.
  /// </summary>
  void ShowBuffFeedback(Sprite img, string title, string msg, float progress = -1)
  {
    if (buffFeedback == null)
    {
      buffFeedback = Singleton<UIManager>.Instance.feedbackHandler.buffPanel.SpawnBuffElement();
      buffFeedback.Show(img, title, msg, progress);
      buffFeedback.OnDespawnEvent += OnFeedbackHidden;
    }
    else
    {
      buffFeedback.UpdateMessage(title, msg, progress);
    }
  }

  /// <summary>
  /// Called when the element despawns; clearing the reference makes the next feedback spawn a fresh
  /// element.
  /// </summary>
  public void OnFeedbackHidden(BufflElement element)
  {
    buffFeedback.OnDespawnEvent -= OnFeedbackHidden;
    buffFeedback = null;
  }

  /// <summary>
  /// Shows the upcoming perk, at index UnlockedPerksThisPromotion rather than the one just bought,
  /// with a background picked by how many perks share its stat type.
  /// </summary>
  void ShowPerkOnInfoBox()
  {
    infoBox.bonus_mode.SetActive(true);
    FleetShipUpgradePerk upg = attachedShip.Perks[attachedShip.UnlockedPerksThisPromotion];

    infoBox.perk_icon.sprite = FleetManager.Instance.GetFleetPerkIcon(upg.statType);
    if (statLevelHolder == null)
      PopulatePerkStats();
    int level = statLevelHolder[upg.statType];
    infoBox.perk_bg.sprite = FleetManager.Instance.Config.AllStatIconData.GetBackground(level);

  }

  /// <summary>
  /// Static and shared by all strips; ShowBulkUpgradeButtons uses it to close other strips' bulk
  /// buttons.
  /// </summary>
  public delegate void OnShowBulk();
  public static OnShowBulk OnShowBulkEvent;
}
