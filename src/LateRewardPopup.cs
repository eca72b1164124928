/*
 * Popup that shows the player's final rank and reward and claims it. Show fills the texts from the
 * user's stored tier. CollectTrigger hides the popup and calls the ClaimEventRewards cloud script.
 * On success it plays a crystal burst of the returned amount through
 * EventManager.RegisterForEvent.
 */
using UnityEngine;
using TMPro;
using PlayFab.ClientModels;
using PlayFab;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class LateRewardPopup : UIWindow
{
    [SerializeField] private TextMeshProUGUI rankTxt;
    [SerializeField] private TextMeshProUGUI reawrdRankTxt;
    [SerializeField] private TextMeshProUGUI rewardTxt;

    private int reward;

    public override void Show()
    {
        base.Show();

        // A negative tier means no ranked tier. The text then shows the last tier's maxRank as a
        // threshold, such as 100+, together with the participation reward in crystals.
        if (EventManager.Instance.UserData.Tier < 0)
        {
            var rank = EventManager.Instance.HalloweenEventData.TierRewards[EventManager.Instance.HalloweenEventData.TierRewards.Count - 1].maxRank;
            rankTxt.text = Language.Get("EVENT_LATE_REWARD_ST_1") + " <b>" + rank + "</b>";
            reward = EventManager.Instance.HalloweenEventData.ParticipationReward;
            reawrdRankTxt.text = Language.Get("EVENT_LATE_REWARD_ST_3") + " " + rank + "+";
            rewardTxt.text = reward + "  <sprite=0>";
        }
        else
        {
            // Tier is read as 1-based here, so tier 1 maps to TierRewards[0]. A tier with minRank
            // 4 and maxRank 10 displays 4-10; a single-rank tier shows just its number.
            var eventRank = EventManager.Instance.HalloweenEventData.TierRewards[EventManager.Instance.UserData.Tier - 1];
            reward = eventRank.reward.val;
            rankTxt.text = Language.Get("EVENT_LATE_REWARD_ST_2") + " <b>" + EventManager.Instance.UserData.Rank + "</b>";

            if (eventRank.minRank == eventRank.maxRank)
                reawrdRankTxt.text = Language.Get("EVENT_LATE_REWARD_ST_3") + " " + eventRank.minRank;
            else
                reawrdRankTxt.text = Language.Get("EVENT_LATE_REWARD_ST_3") + " " + eventRank.minRank + "-" + eventRank.maxRank;

            rewardTxt.text = FormatReward(eventRank);
        }
    }

    public void CollectTrigger()
    {
        Hide();


        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "ClaimEventRewards",
            GeneratePlayStreamEvent = true,
        },
        r =>
        {
            // The server's Crystals field replaces the locally computed reward, so the burst uses
            // the claimed amount. A null function result gives 0.
            if (r.FunctionResult != null)
            {
                var JsonRespone = JSON.Parse(r.FunctionResult.ToString());
                reward = JsonRespone["Crystals"].AsInt;
            }
            else
                reward = 0;

            
            EventManager.Instance.RegisterForEvent(() => { CrystalSpawner.Instance.Explode(reward, 2); }, null);
        },
        error =>
        {
            // On failure the reward is set to zero and the error is only logged; the popup stays
            // hidden.
            reward = 0;
            Debug.Log(error.Error);
        });
    }

    /// <summary>
    /// Maps the reward type to its sprite tag. Gold goes through the number-formatting helper with
    /// sprite 1, crystals use sprite 0 and credits use sprite 2; any other type returns null.
    /// </summary>
    private string FormatReward(EventReward reward)
    {
        switch (reward.reward.Type)
        {
            case RewardType.Gold:
                return HNExtensions.DoubleToFormattedString(reward.reward.val) + "  <sprite=1>";
            case RewardType.Crystals:
                return reward.reward.val + "  <sprite=0>";
            case RewardType.Credits:
                return reward.reward.val + "  <sprite=2>";
        }

        return null;
    }
}
