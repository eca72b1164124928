/*
 * One row of the reward-tier list. SetStrip writes the rank range and reward for an EventReward
 * and picks an alternating background colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RewardRankStrip : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI rankLabel;
    [SerializeField] private TextMeshProUGUI rewardLabel;
    [SerializeField] private Image bg;

    public void SetStrip(EventReward reward, int counter)
    {
        // Equal bounds show a single rank. Otherwise a range is shown, e.g. minRank 4 and maxRank
        // 10 shows 4-10.
        if (reward.minRank == reward.maxRank)
            rankLabel.text = Language.Get("EXPEDITION_POPUP_LOOT_RATING") + " " + reward.minRank;
        else
            rankLabel.text = Language.Get("EXPEDITION_POPUP_LOOT_RATING") + " " + reward.minRank + "-" + reward.maxRank;

        // A reward type not listed here leaves rewardLabel's earlier text in place.
        switch (reward.reward.Type)
        {
            case RewardType.Gold:
                rewardLabel.text = HNExtensions.DoubleToFormattedString(reward.reward.val) + "  <sprite=1>";
                break;
            case RewardType.Crystals:
                rewardLabel.text = reward.reward.val + "  <sprite=0>";
                break;
            case RewardType.Credits:
                rewardLabel.text = reward.reward.val + "  <sprite=2>";
                break;
        }

        // Even counters use rankStrip_Color1 and odd counters use rankStrip_Color2, both read from
        // the event UI handler.
        bg.color = (counter % 2 == 0) ? EventManager.Instance.uiHandler.rankStrip_Color1 : EventManager.Instance.uiHandler.rankStrip_Color2;
    }
}
