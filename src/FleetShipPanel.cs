/*
 * Fills the fleet ship window from a FleetShip and then opens it. Stats and names come from the
 * ship, and perk names, icons and rarity art come from the FleetManager singleton. Labels are
 * localized through Language. Each milestone strip shows the perk at the same index, and the fixed
 * promotion strip comes after them. Opening through Show(ship) and closing through Hide play the
 * fleet open and close sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using AudioSystem;

public class FleetShipPanel : UIWindow
{
    public Sprite lockedTab;
    public Sprite unlockedTab;

    [SerializeField] Color lockedColor;

    [SerializeField] Image icon;
    [SerializeField] TextMeshProUGUI shipName;
    [SerializeField] TextMeshProUGUI shipLvl;
    [SerializeField] TextMeshProUGUI shipClass;
    [SerializeField] TextMeshProUGUI shipDescription;
    [SerializeField] TextMeshProUGUI dps;
    [SerializeField] TextMeshProUGUI critRate;
    [SerializeField] TextMeshProUGUI critDmg;

    [SerializeField] FleetInfoStrip[] milestoneStrips;
    [SerializeField] FleetInfoStrip promotionStrip;

    public void Show(FleetShip ship)
    {
        icon.sprite = ship.Icon;
        shipName.text = Language.Get(ship.Name);
        shipDescription.text = Language.Get(ship.Description);
        shipLvl.text = Language.Get("INFO_LVL") + ship.LevelData.CurrentLevel.ToString();
        // A level 0 ship shows the DPS it would have at its next level rather than its current
        // DPS.
        dps.text = (ship.LevelData.CurrentLevel == 0) ? "DPS " + ship.GetNextLevelShipDPS().DoubleToFormattedString() : "DPS " + ship.GetCurrentShipDPS().DoubleToFormattedString();

        // The rate is a fraction shown as a percent with one decimal, so 0.125 gives "12.5%"; a
        // rich-text color tag greys the unit.
        critRate.text = (ship.GetTotalCriticalRate() * 100).ToString("F1") + "<color=#BBBBBB>%</color>";
        critDmg.text = ship.GetShipCriticalDamageMultiplier().ToString("F2") + "<color=#BBBBBB>x</color>";
        // Counts how many perks of each stat type have appeared so far; that running count becomes
        // the perk's rarity.
        Dictionary<FleetShipUpgradeStats, int> levelCounter = new Dictionary<FleetShipUpgradeStats, int>();

        for (int i = 0; i < milestoneStrips.Length; i++)
        {
            // Strips beyond the ship's perk count are hidden.
            if (i >= ship.Perks.Count)
            {
                milestoneStrips[i].gameObject.SetActive(false);
                continue;
            }

            if (levelCounter.ContainsKey(ship.Perks[i].statType))
            {
                levelCounter[ship.Perks[i].statType]++;
            }
            else
            {
                levelCounter.Add(ship.Perks[i].statType, 1);
            }

            // Perks of types Damage, Crit, Damage get rarities 1, 1 and 2, and the rarity picks
            // the name, background and border.
            int perkRarity = levelCounter[ship.Perks[i].statType];

            milestoneStrips[i].gameObject.SetActive(true);
            milestoneStrips[i].MilestoneName.text = Singleton<FleetManager>.Instance.GetFleetPerkName(ship.Perks[i].statType, perkRarity);
            // Amount is a fraction, so 0.05 shows "+5% " in bold white before the description.
            milestoneStrips[i].Description.text = "<b><color=white>+" + (float)ship.Perks[i].Amount * 100 + "% </color></b>" + Singleton<FleetManager>.Instance.GetFleetPerkDescription(ship.Perks[i].statType);

            milestoneStrips[i].BG.sprite = Singleton<FleetManager>.Instance.Config.AllStatIconData.GetBackground(perkRarity);
            milestoneStrips[i].Icon.sprite = Singleton<FleetManager>.Instance.GetFleetPerkIcon(ship.Perks[i].statType);
            milestoneStrips[i].Border.sprite = Singleton<FleetManager>.Instance.Config.AllStatIconData.GetBorder(perkRarity);

            milestoneStrips[i].PerkLevel.text = "x " + ship.Perks[i].Level;

            // The strip is drawn unlocked (no tint, no level text, white unlocked tab) when the
            // perk Level is above the promotion level read as an int. Otherwise it is drawn
            // locked, and the unlock level comes from FleetUpgradeMilestones at the strip's own
            // index.
            if (ship.Perks[i].Level > (int)ship.LevelData.PromotionLevel)
            {
                milestoneStrips[i].Tint.enabled = false;
                milestoneStrips[i].UnlockLvl.text = string.Empty;

                milestoneStrips[i].TabBg.sprite = unlockedTab;

                milestoneStrips[i].TabBg.color = Color.white;
            }
            else
            {
                milestoneStrips[i].UnlockLvl.text = Language.Get("INFO_LVL") + "\n" + ship.CommonConfig.FleetUpgradeMilestones[i];
                milestoneStrips[i].Tint.enabled = true;

                milestoneStrips[i].TabBg.sprite = lockedTab;
                milestoneStrips[i].TabBg.color = lockedColor;
            }
        }

        promotionStrip.MilestoneName.text = "Promotion";

        promotionStrip.Description.text = "Gives a huge boost to the ship damage";
        // The promotion strip counts as unlocked once the promotion level is above Default.
        if (ship.LevelData.PromotionLevel > FleetPromotionLevel.Default)
        {
            promotionStrip.Tint.enabled = false;
            promotionStrip.UnlockLvl.text = string.Empty;

            promotionStrip.TabBg.sprite = unlockedTab;

            promotionStrip.TabBg.color = Color.white;
        }
        else
        {
            promotionStrip.UnlockLvl.text = Language.Get("INFO_LVL") + "\n" + ship.CommonConfig.PromotionLevelMilestone;
            promotionStrip.Tint.enabled = true;

            promotionStrip.TabBg.sprite = lockedTab;
            promotionStrip.TabBg.color = lockedColor;
        }

        // The base window opens only after every field has been filled.
        Show();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_FLEET_OPEN);
    }
    public override void Hide()
    {
        base.Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_FLEET_CLOSE);
    }
}
