/*
 * Shows one statistic in a text field and refreshes it each time the object is enabled. If a
 * serialized stat type is set, it picks a live value from the game managers and formats it as a
 * level, a percentage, a time span or galaxy progress. With no stat type, it shows an
 * achievement's progress if an achievement type is set, and total play time otherwise. The
 * achievement record is looked up in Start, and again on enable if it is still missing.
 */
using System;
using TMPro;
using UnityEngine;

public class StatStrip : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI result;

	SpaceTitanAchievement achievementData = null;

	[SerializeField] AchievementType achType = AchievementType.None;
	[SerializeField] CurrentStatType statType = CurrentStatType.None;

	void Start()
	{
		if (achType != AchievementType.None)
		{
			achievementData = AchievementManager.Instance.Achievements.Find(a => a.Type == achType);
		}
	}

    void OnEnable()
    {
        if (statType != CurrentStatType.None)
        {
            switch (statType)
			{
				case CurrentStatType.ShipLevel:
					result.text = GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel.ToString();
					break;
				case CurrentStatType.AlliedShipLevels:
					result.text = FleetManager.Instance.CumulativeLevels.ToString();
					break;
				case CurrentStatType.DamageMultiplier:
					// The damage multiplier is shown as the bonus over 1, so 1.25 gives "25%"; the
					// other multipliers show the full value, so 1.25 gives "125%".
					result.text = ((GameManager.Instance.Variables.AllDamageMultiplier.Value - 1) * 100) + "%";
					break;
				case CurrentStatType.GoldDropMulitplier:
					result.text = (GameManager.Instance.Variables.GoldDropMultiplier.Value * 100) + "%";
					break;
				case CurrentStatType.TimeSinceResearch:
					// If the last research time is later than the server clock, or no research has
					// been done yet, the strip shows zeros instead of a negative span.
					if (ResearchHandler.Instance.TimeSinceLastResearch > TimeManager.Instance.ServerTime || (int)ResearchHandler.Instance.ResearchLevel == 0)
					{
						result.text = String.Format("00:00:00");
					}
					else
					{
						TimeSpan time = TimeManager.Instance.ServerTime.Subtract(ResearchHandler.Instance.TimeSinceLastResearch);
						// Only Hours, Minutes and Seconds are printed, so whole days are dropped;
						// for example, 1 day and 2 hours shows "02:00:00".
						result.text = String.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
					}
					break;
				case CurrentStatType.TapMultipler:
					result.text = (GameManager.Instance.Variables.TechPlayerShipDamageMultiplier.Value * 100) + "%";
					break;
				case CurrentStatType.DmgToBoss:
					result.text = (GameManager.Instance.Variables.DamageToBossMultiplier.Value * 100) + "%";
					break;
				case CurrentStatType.TechMultiplier:
					if (TechnologyHandler.Instance.ResearchedTechnologies.Count > 0)
					{
						result.text = (TechnologyHandler.Instance.TechDamageMultiplier * 100) + "%";
					}
					else
					{
						result.text = "0%";
					}
					break;
				case CurrentStatType.GameTimeSinceResearch:
					if ((int)ResearchHandler.Instance.ResearchLevel == 0)
					{
						result.text = String.Format("00:00:00");
					}
					else
					{
						// Counts elapsed in-game play time since the last research, from
						// TotalPlayTime seconds, not wall-clock time.
						TimeSpan time = TimeSpan.FromSeconds(TimeManager.Instance.TotalPlayTime - ResearchHandler.Instance.LastResearchGameTime);
						result.text = String.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
					}
					break;
				case CurrentStatType.DistanceReached:
					// For example, with AreaSize 10 and highest distance 25, sectorLevel is (25 -
					// 1) / 10 = 2; the galaxy level is 1-based, so its strip is fetched at
					// galaxyLevel - 1.
					int sectorLevel = (EnemyShipManager.Instance.HighestDistanceReached - 1) / EnemyShipManager.Instance.LevelData.AreaSize; // 0 based index
					int galaxyLevel = EnemyShipManager.Instance.LevelData.GetGalaxyLevel(sectorLevel);
					SectorStrip maxStrip = UIManager.Instance.starMapHandler.GetStrip(galaxyLevel - 1); // 0 based index
					result.text = "Galaxy " + galaxyLevel + ": " + (maxStrip.pastLevelCount + EnemyShipManager.Instance.LevelData.BossesDestroyedThisGalaxy) + "/" + maxStrip.target;
					break;
			}
        }
        else
        {
			// Covers the case where OnEnable runs before Start has looked the achievement up.
			if (achType != AchievementType.None && achievementData == null)
			{
				achievementData = AchievementManager.Instance.Achievements.Find(a => a.Type == achType);
			}

			if (achType != AchievementType.None)
			{
                result.text = achievementData.Progress.DoubleToFormattedString();
			}
			else
            {
                TimeSpan time = TimeSpan.FromSeconds(TimeManager.Instance.TotalPlayTime);
                result.text = String.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
            }            
        }
    }
}
