/*
 * Leaderboard window with two layouts. ShowOnGoing shows the current and next reward tiers during
 * the event, and ShowComplete shows the final reward to collect. Both read GetMyRankIndex, where
 * -1 means no tier and any other value indexes TierRewards directly. Both end by calling Show,
 * which fades in the back and collect buttons. Update keeps a countdown to the next leaderboard
 * reset. Rows are spawned from the UIPool and tracked in activeStrips so they can be despawned one
 * at a time or all at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using PathologicalGames;

public class LeaderboardWindow : UIWindow
{
    [SerializeField] private GameObject state_1;
    [SerializeField] private GameObject state_2;

    [SerializeField] private GameObject state_1_header;
    [SerializeField] private GameObject state_2_header;

    [SerializeField] private Transform leaderboardStripPrefab;
    [SerializeField] private Transform leaderboardStripParent;
    [SerializeField] private TextMeshProUGUI leaderboardHeader;

    [SerializeField] private GameObject currentRankHolder;
    [SerializeField] private TextMeshProUGUI currentRank;
    [SerializeField] private TextMeshProUGUI currentReward;
    [SerializeField] private TextMeshProUGUI topRankMsg;
    [SerializeField] private GameObject nextRankHolder;
    [SerializeField] private TextMeshProUGUI nextRank;
    [SerializeField] private TextMeshProUGUI nextReward;

    [SerializeField] private TextMeshProUGUI rewardToCollect;
    [SerializeField] private TextMeshProUGUI rewardRank;

    [SerializeField] private Toggle notifToggle;

 

    [SerializeField] private TextMeshProUGUI timer;

    [SerializeField] private CanvasGroup backBtn;
    [SerializeField] private CanvasGroup collectBtn;

    [SerializeField] private RewardWindow rewardWindow;

    private int reward;

    private List<LeaderboardStrip> activeStrips = new List<LeaderboardStrip>();


    

    private void Update()
    {
        // Runs every frame against server time. Once the reset time is reached or passed, the
        // timer shows the localized processing text instead of a countdown.
        var timeLeft = EventManager.Instance.leaderboardManager.nextResetTime.Subtract(TimeManager.Instance.ServerTime);

        if (timeLeft.TotalSeconds > 0)
        {
            timer.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }
        else
        {
            timer.text = Language.Get("AD_PROCESSING");
        }
    }

    #region OngoingWindow
    public void ShowOnGoing()
    {
        state_1.SetActive(true);
        state_1_header.SetActive(true);

        state_2.SetActive(false);
        state_2_header.SetActive(false);

        leaderboardHeader.text = Language.Get("LEADERBOARD_HEADER");

        var myRankIndex = EventManager.Instance.leaderboardManager.GetMyRankIndex();

        // Index 0 is the best tier, so the next-better tier sits at myRankIndex - 1.
        if (myRankIndex != -1)
        {
            FormatRankBox(EventManager.Instance.HalloweenEventData.TierRewards[myRankIndex], currentRank, currentReward);

            // At the top tier there is no better tier, so the next box is hidden and a top-rank
            // message is shown instead.
            if(myRankIndex == 0)
            {
                nextRankHolder.gameObject.SetActive(false);
                topRankMsg.text = Language.Get("EVENT_RANK_1_MSG");
            }
            else
            {
                nextRankHolder.gameObject.SetActive(true);
                topRankMsg.text = Language.Get("EVENT_REWARD_CURRENT");
                FormatRankBox(EventManager.Instance.HalloweenEventData.TierRewards[myRankIndex - 1], nextRank, nextReward);
            }
        }
        else
        {
            // With no tier, the player is shown as beyond the last tier's maxRank with the
            // participation reward. The next box shows "--" because FormatRankBox receives a null
            // reward.
            var rank = EventManager.Instance.HalloweenEventData.TierRewards[EventManager.Instance.HalloweenEventData.TierRewards.Count - 1].maxRank;
            currentRank.text = Language.Get("EXPEDITION_POPUP_LOOT_RATING") + " " + rank + "+";
            currentReward.text = EventManager.Instance.HalloweenEventData.ParticipationReward + " <sprite=0>";
            FormatRankBox(null, nextRank, nextReward);
        }

        Show();
    }
    #endregion

    #region ComparisonWindow
    public void ShowComplete()
    {
        //change state
        state_1.SetActive(false);
        state_1_header.SetActive(false);

        state_2.SetActive(true);
        state_2_header.SetActive(true);

        leaderboardHeader.text = Language.Get("EVENT_LATE_RESULT_HEADER");

        var myRank = EventManager.Instance.leaderboardManager.GetMyRankIndex();

        // reward is stored here for the collect flow. A player without a tier gets the
        // participation reward.
        if (myRank == -1)
        {
            reward = EventManager.Instance.HalloweenEventData.ParticipationReward;
            rewardToCollect.text = reward + "  <sprite=0>";

            var rank = EventManager.Instance.HalloweenEventData.TierRewards[EventManager.Instance.HalloweenEventData.TierRewards.Count - 1].maxRank;
            rewardRank.text = Language.Get("EVENT_LATE_REWARD_ST_1") + " <b>" + rank + "</b>";
        }
        else
        {
            reward = EventManager.Instance.HalloweenEventData.TierRewards[myRank].reward.val;
            rewardToCollect.text = FormatReward(EventManager.Instance.HalloweenEventData.TierRewards[myRank]);
            rewardRank.text = Language.Get("EVENT_LATE_REWARD_ST_2") + " <b>" + EventManager.Instance.UserData.Rank + "</b>";
        }

        
        Show();
    }

    #endregion

    #region Window behaviors
    public override void Show()
    {
        // Hide sets both alphas to 0, so each Show fades the buttons in from zero over 0.25 s.
        backBtn.DOFade(1, 0.25f);
        collectBtn.DOFade(1, 0.25f);

        base.Show();
    }

    public override void Hide()
    {
        backBtn.alpha = 0;
        collectBtn.alpha = 0;

        base.Hide();
    }

    public override void OnOpenComplete()
    {
    }
    #endregion

    #region Collect Reward
    public void CollectTrigger()
    {
        Hide();

        // The window hides before the request returns. The cloud script's Crystals value sets the
        // size of the crystal burst played through RegisterForEvent; a null result or an error
        // gives 0.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
            {
                FunctionName = "ClaimEventRewards",
                GeneratePlayStreamEvent = true,
            },
            r =>
            {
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
                reward = 0;
                Debug.Log(error.Error);
            });
    }
    #endregion

    #region Other Behavior
    public void BackTrigger()
    {
        Hide();
    }

    public void ViewRewardsTrigger()
    {
        rewardWindow.gameObject.SetActive(true);
    }

    public void OnNotifToggleChanged()
    {

    }

    public LeaderboardStrip AddStrip(LeaderboardData leaderboardData, int counter)
    {
        // Rows come from the UIPool pool and are appended as the last sibling, so they appear in
        // call order. counter drives the alternating row colour.
        var os = PoolManager.Pools["UIPool"].Spawn(leaderboardStripPrefab, Vector3.zero, Quaternion.identity);
        os.SetParent(leaderboardStripParent);
        os.SetAsLastSibling();
        var strip = os.GetComponent<LeaderboardStrip>();
        strip.SetStrip(leaderboardData,counter);

        // Tracking each spawned row lets RemoveStrip and ClearStrips return exactly these
        // instances to the pool.
        activeStrips.Add(strip);

        return strip;
    }

    public void RemoveStrip(LeaderboardStrip strip)
    {
        activeStrips.Remove(strip);
        PoolManager.Pools["UIPool"].Despawn(strip.transform);
        
    }

    public void ClearStrips()
    {
        // The list is cleared only after the loop, so indexing stays valid while each row is
        // despawned.
        for(int i=0; i< activeStrips.Count; i++)
        {
            PoolManager.Pools["UIPool"].Despawn(activeStrips[i].transform);
        }

        activeStrips.Clear();
    }
    #endregion

    #region Set ranks and rewards
    public void SetRanks(List<EventReward> ranks)
    {
        rewardWindow.SetRanks(ranks);
    }

    /// <summary>
    /// A null reward prints "--" in both labels. Otherwise a tier with equal min and max shows one
    /// rank, and any other tier shows a range such as 4-10.
    /// </summary>
    private void FormatRankBox(EventReward reward, TextMeshProUGUI rankLabel, TextMeshProUGUI rewardLabel)
    {
        if (reward == null)
        {
            rankLabel.text = "--";
            rewardLabel.text = "--";
            return;
        }

        if (reward.minRank == reward.maxRank)
            rankLabel.text = Language.Get("EXPEDITION_POPUP_LOOT_RATING") + " " + reward.minRank;
        else
            rankLabel.text = Language.Get("EXPEDITION_POPUP_LOOT_RATING") + " " + reward.minRank + "-" + reward.maxRank;

        rewardLabel.text = FormatReward(reward);
    }

    /// <summary>
    /// Gold goes through the number-formatting helper with sprite 1, crystals use sprite 0 and
    /// credits use sprite 2; unlisted types return null.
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
    #endregion
}
