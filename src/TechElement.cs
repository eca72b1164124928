/*
 * Shows one technology as a strip with its name, level and upgrade cost. A local locked flag hides
 * the cost and stats behind "??" placeholders. A change to the Data or Crystals currency calls
 * Evaluate, which redraws through UpdateVisuals, so the action button follows the player's funds.
 * AttachTech must run before anything is drawn. Unlock and Revoke flip the locked flag and the
 * info button, and LevelUp forwards to the Technology and flashes a button effect.
 */
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechElement : UIStrip
{
    #region Serialized_Variables.

    [SerializeField] private ParticleSystem unlockEffect;

    [SerializeField] private ParticleSystem unlockEffect_Foreground;

    [SerializeField] private TextMeshProUGUI techName, techLvl, commonStat, uniqueStat;

    [SerializeField] private Image technologyIcon;

    public Button actionButton;

    [SerializeField] private Button techInfoButton;

    [SerializeField] private ParticleSystem buttonEffect;


    [SerializeField] TextMeshProUGUI upgraadeCost;

    [SerializeField] TextMeshProUGUI upgradeInfo;

    #endregion

    #region Local_Variables

    Technology attachedTech;

    /// <summary>
    /// Starts true, so a strip shows the placeholder state until Unlock is called.
    /// </summary>
    bool locked = true;

    #endregion


    protected override void Awake()
    {
        base.Awake();

        // Both currencies trigger a redraw, but only the Data balance decides below whether the
        // upgrade is affordable.
        Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += Evaluate;
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += Evaluate;
    }

    public override void SetParams(object data)
    {
        var tech = (TechnologyData) data;

        techInfoButton.interactable = false;
    }


    public void AttachTech(Technology tech)
    {
        attachedTech = tech;
    }

    protected override void Evaluate()
    {
        UpdateVisuals();
    }

    protected override void UpdateVisuals()
    {
        // Nothing is drawn until AttachTech has set a technology.
        if (attachedTech == null) return;

        techName.text = Language.Get(attachedTech.Data.Name);
        techLvl.text = Language.Get("INFO_LVL") + attachedTech.CurrentTechnologyLevel;

        if (locked)
        {
            actionButton.interactable = false;
            upgraadeCost.text = "??";
            upgradeInfo.text = Language.Get("TECH_LOCKED");
            commonStat.text = "<size=25>??";
            uniqueStat.text = "<size=25>??";
            // Locked returns before the max and cost checks, so a locked strip never shows a
            // price.
            return;
        }

        //Current level is maximum.
        if (attachedTech.Data.MaxTechnologyLevel != -1 &&
            attachedTech.CurrentTechnologyLevel >= attachedTech.Data.MaxTechnologyLevel)
        {
            // A MaxTechnologyLevel of -1 skips this branch, so such a tech always offers an
            // upgrade. For example, max 5 at level 5 lands here, while max -1 at level 40 goes to
            // the cost branch.
            actionButton.interactable = false;

            upgraadeCost.text = string.Empty;
            upgradeInfo.text = Language.Get("LVL_MAX");
        }
        else
        {
            // Enabled only when the Data balance covers the cost: a balance of 120 against a cost
            // of 100 enables it, 99 does not.
            actionButton.interactable = Singleton<CurrencyManager>.Instance.Data.Visual >=
                                        attachedTech.NextUpgradeCost;

            upgraadeCost.text = "<sprite=2>" + attachedTech.NextUpgradeCost;
            upgradeInfo.text = Language.Get("INFO_LVL_UP");
        }

        _updated = false;
    }


    public void LevelUp()
    {
        attachedTech.LevelUp();

        buttonEffect.gameObject.SetActive(true);

        // Hides the button effect 0.15 s after its main duration, so a 1 s effect is switched off
        // at 1.15 s.
        DOVirtual.DelayedCall(buttonEffect.main.duration + 0.15f, HideLevelUpEffect);
    }


    public void Unlock(bool showUnlockFeedback)
    {
        locked = false;

        techInfoButton.interactable = true;

        RequestUpdate();

        if (showUnlockFeedback)
            DOVirtual.DelayedCall(0.25f, ShowUnlockEffect);
    }

    public void Revoke()
    {
        locked = true;

        techInfoButton.interactable = false;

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

        // Both systems are hidden on the background effect's timer, so a longer foreground effect
        // is cut off at that point.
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
        buttonEffect.gameObject.SetActive(false);
    }

    public void ShowInfoWidow()
    {
        Singleton<TechnologyHandler>.Instance.techWindow.ShowTechInfo(attachedTech);
    }
}
