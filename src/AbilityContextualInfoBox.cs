/*
 * Adds a hold-to-reveal row of extra buttons and level and upgrade-cost text to the base
 * contextual box. Init hooks the action button's down and up events. Holding the button starts a
 * one-second timer that Update counts down. When it expires, ShowBulkButtons moves the button
 * holder under the UI manager's bottom panel and starts a three-second display timer. When that
 * runs out, Update hides the holder and puts it back under this object, and OnShowButtons and
 * OnHideButtons report each change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class AbilityContextualInfoBox : ContextualInfoBox {
	public delegate void OnButtonsVisibilityChanged();

	public Image lvlHolder;
	public TextMeshProUGUI lvlTxt;
	public GameObject lockImg;
	public TextMeshProUGUI unlockMsg;


	/// <summary>
	/// Static, so every instance shares these durations, in seconds.
	/// </summary>
	private static float BulkButtonsShowDuration = 3f;
	private static float ButtonHoldDownDuration = 1f;

	[SerializeField] private GameObject buttonHolder;
	[SerializeField] private Button infoButton;

	private float BulkButtonsShowTimer;
	private float ButtonHoldDownTimer;
	private float lastUpgradeTime;
	private bool disableUpgrade;

	public bool isShowingExtraButtons;
	public OnButtonsVisibilityChanged OnShowButtons;
	public OnButtonsVisibilityChanged OnHideButtons;

	public void Init() {
		actionButton.ButtonDownEvent += OnPointerDownDelegate;
		actionButton.ButtonUpEvent += OnPointerUpDelegate;
	}

	public void SetInfoCallback(UnityEngine.Events.UnityAction infoCallback) {
		if (infoCallback != null) {
			infoButton.onClick.AddListener(infoCallback);
		}
	}

	void Update() {
		if (!gameObject.activeInHierarchy) {
			return;
		}

		// The hold timer is positive only between a press and either release, which zeroes it, or
		// expiry; holding for a full second reveals the buttons.
		if (ButtonHoldDownTimer > 0f) {
			ButtonHoldDownTimer -= Time.deltaTime;
			if (ButtonHoldDownTimer <= 0f) {
				ShowBulkButtons();
			}
		}

		if (BulkButtonsShowTimer > 0f) {
			BulkButtonsShowTimer -= Time.deltaTime;
			if (BulkButtonsShowTimer <= 0f) {
				HideBulkButtons();
			}
		}
	}

	private void OnPointerDownDelegate(PointerEventData data) {
		// A press while the extra buttons are showing does not restart the hold timer, so it
		// cannot re-trigger the reveal.
		if (BulkButtonsShowTimer > 0f) {
			disableUpgrade = false;
		}
		else {
			ButtonHoldDownTimer = ButtonHoldDownDuration;
		}
	}
	private void OnPointerUpDelegate(PointerEventData data) {
		ButtonHoldDownTimer = 0f;
	}

	public void ShowBulkButtons() {
		// A box that is inactive in the hierarchy never moves its holder to the bottom panel or
		// raises OnShowButtons.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		BulkButtonsShowTimer = BulkButtonsShowDuration;
		isShowingExtraButtons = true;
		if (OnShowButtons != null) {
			OnShowButtons();
		}
		buttonHolder.SetActive(true);
		// While shown, the holder lives under the bottom panel's transform; HideBulkButtons moves
		// it back under this object.
		buttonHolder.transform.SetParent(Singleton<UIManager>.Instance.bottomPanel.transform);
	}
	public void HideBulkButtons() {
		// Keyed on the holder's own active state, so a second call returns early and OnHideButtons
		// is raised once per reveal.
		if (!buttonHolder.activeSelf) {
			return;
		}
		BulkButtonsShowTimer = 0f;
		isShowingExtraButtons = false;
		buttonHolder.SetActive(false);
		buttonHolder.transform.SetParent(transform);
		if (OnHideButtons != null) {
			OnHideButtons();
		}
	}


	/// <summary>
	/// At level 0 the cost shows only when hasEnoughLevels is true; otherwise it shows the
	/// localized INFO_LVL text followed by unlockLevel, e.g. "…5" for unlockLevel 5.
	/// </summary>
	public void UpdatePanelText(int lvl, double upgradeCost, int unlockLevel, bool hasEnoughLevels) {
		lvlTxt.text = lvl.ToString();

		if (lvl == 0) {
			if (hasEnoughLevels) {
				ShowUpgradeCost(upgradeCost);
			}
			else {
				btnTxt.text = Language.Get("INFO_LVL") + unlockLevel;
			}
		}
		else {
			ShowUpgradeCost(upgradeCost);
		}
	}

	private void ShowUpgradeCost(double upgradeCost) {
		// Any cost below 1, such as 0.5 or 0, shows the localized INFO_FREE text instead of a
		// number.
		if (upgradeCost < 1d) {
			btnTxt.text = Language.Get("INFO_FREE");
		}
		else {
			btnTxt.text = "<sprite=1>" + upgradeCost.DoubleToFormattedString();
		}
	}
}
