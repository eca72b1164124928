/*
 * Shows a detail window for one ability by copying the texts, sprite, visibility and button
 * interactability from that ability's upgrade strip. Show stores the ability and refreshes the
 * view before the base window opens. The action button forwards to the ability and then refreshes
 * again, so the window picks up whatever the strip shows after the press. Hide clears the stored
 * ability, so any later action press does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class AbilityInfoPanel : UIWindow {
    public Image icon;
    public Button ActionButton;
    public Image ActionButtonImage;
    public TextMeshProUGUI AbilityName;
    public TextMeshProUGUI AbilityLevel;
    public TextMeshProUGUI AbilityDescription;
    public TextMeshProUGUI upgradeCostTxt;
    public TextMeshProUGUI upgradeMsgTxt;
    public TextMeshProUGUI LevelUpText;
    public TextMeshProUGUI LevelUpInformationText;
    [SerializeField] Sprite greenBtn;
    [SerializeField] Sprite disabledBtn;

    private AbilityBase AttachedAbility;

    public void Show(AbilityBase ability)
    {
        AttachedAbility = ability;
        UpdateValues();
        base.Show();
        AudioManager.Instance.PlaySFX(AudioConstants.UI_FLEET_OPEN);
    }

    public override void Hide()
    {
        base.Hide();
        AttachedAbility = null;
    }

    public void ActionButtonTrigger ()
    {
        // Covers presses that arrive after Hide has cleared the ability.
        if (AttachedAbility == null)
        {
            return;
        }

        AttachedAbility.OnActionButtonPressed();
        UpdateValues();
    }

    private void UpdateValues()
    {
        // Needs AttachedAbility and its UpgradeStrip to be set; the window mirrors the strip as it
        // stands at the moment of the call.
        icon.sprite = AttachedAbility.UpgradeStrip.icon.sprite;
        AbilityName.text = AttachedAbility.UpgradeStrip.AbilityName.text;
        AbilityDescription.text = AttachedAbility.UpgradeStrip.AbilityDescription.text;
        AbilityLevel.text = AttachedAbility.UpgradeStrip.AbilityLevel.text;
        upgradeCostTxt.text = AttachedAbility.UpgradeStrip.upgradeCostTxt.text;
        upgradeMsgTxt.text = AttachedAbility.UpgradeStrip.upgradeMsgTxt.text;
        LevelUpText.text = AttachedAbility.UpgradeStrip.LevelUpText.text;
        LevelUpInformationText.text = AttachedAbility.UpgradeStrip.LevelUpInformationText.text;

        upgradeCostTxt.gameObject.SetActive(AttachedAbility.UpgradeStrip.upgradeCostTxt.gameObject.activeSelf);
        upgradeMsgTxt.gameObject.SetActive(AttachedAbility.UpgradeStrip.upgradeMsgTxt.gameObject.activeSelf);
        LevelUpText.gameObject.SetActive(AttachedAbility.UpgradeStrip.LevelUpText.gameObject.activeSelf);
        LevelUpInformationText.gameObject.SetActive(AttachedAbility.UpgradeStrip.LevelUpInformationText.gameObject.activeSelf);
        // Interactability is copied from the strip, while the button sprite below is worked out
        // separately, so the two can disagree.
        ActionButton.interactable = AttachedAbility.UpgradeStrip.ActionButton.interactable;

        bool isLevelReached = Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= AttachedAbility.UnlockLevel;
        // An unlock level of 0 or below counts as not reached, so such an ability always gets the
        // disabled sprite.
        if (AttachedAbility.UnlockLevel <= 0)
        {
            isLevelReached = false;
        }

        // Example: player level 5, UnlockLevel 3, visual gold 100 and cost 150 give reached but
        // not affordable, so the sprite is disabledBtn.
        bool isAffordable = isLevelReached && CurrencyManager.Instance.Gold.Visual >= AttachedAbility.UpgradeCost;

        ActionButtonImage.sprite = isAffordable ? greenBtn : disabledBtn;
    }
}
