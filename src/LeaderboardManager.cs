/*
 * Fetches event leaderboards from PlayFab and turns them into UI strips, maps ranks to reward
 * tiers, and tracks when the current leaderboard resets. Each fetch first sets two callback
 * fields, OnLeaderboardSuccess and OnLeaderboardPopulateSuccess. The response handler then stores
 * the entries in tempLeaderboard, adds the player's own entry if it is missing, and fires the
 * success callback, which usually calls PopulateLeaderboard. The current-version handler also
 * records ActiveLeaderboardVersion and nextResetTime and restarts the reset coroutine. Comparing
 * those values with the player's stored version decides between showing the ongoing board, showing
 * a finished board, or showing the last-reward popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
	private List<LeaderboardData> currentLeaderboardData = new List<LeaderboardData>();

	private List<PlayerLeaderboardEntry> tempLeaderboard = new List<PlayerLeaderboardEntry>();

	/// <summary>
	/// Version from the latest current-leaderboard response; -1 until one arrives.
	/// </summary>
	public int ActiveLeaderboardVersion = -1;

	public DateTime nextResetTime;

	/// <summary>
	/// The local player's 1-based rank from the last populated board; -1 until they are found.
	/// </summary>
	private int myRank = -1;

	/// <summary>
	/// Version for the around-player request; null asks PlayFab for the current version.
	/// </summary>
	private int? selfLeaderboardVersion;

	private Coroutine resetCoroutine;

	/// <summary>
	/// Set by whichever request started the fetch, and overwritten by the next one. It runs once
	/// the entry list is complete, including the player's own entry if it had to be fetched.
	/// </summary>
	private Action OnLeaderboardSuccess;

	private Action OnLeaderboardPopulateSuccess;

	#region Rank

	public int GetMyRankIndex()
    {
		return GetRankIndex(myRank);
    }

	/// <summary>
	/// Returns the index of the first tier whose inclusive minRank..maxRank holds rank, or -1. For
	/// example, with tiers 1–1 and 2–10, rank 5 gives 1 and rank 11 gives -1.
	/// </summary>
	public int GetRankIndex(int rank)
	{
		List<EventReward> tierRewards = Singleton<EventManager>.Instance.HalloweenEventData.TierRewards;

		for (int i = 0; i < tierRewards.Count; i++)
		{
			if (rank >= tierRewards[i].minRank && rank <= tierRewards[i].maxRank)
			{
				return i;
			}
		}

		return -1;
	}

	public EventReward GetMyRewardData(int rank)
	{
		return GetRewardData(myRank);
    }

	public EventReward GetRewardData(int rank)
	{
		int rankIndex = GetRankIndex(rank);

		if (rankIndex == -1)
        {
			return null;
		}

		return Singleton<EventManager>.Instance.HalloweenEventData.TierRewards[rankIndex];
	}

	#endregion

	#region Leaderboard Management

	/// <summary>
	/// Defers itself until the player ship has spawned. The handler is added and removed as equal
	/// delegates, so the repeat call detaches it. After that, only participants go on to the
	/// version check.
	/// </summary>
	public void ShowCompletedOnLoad()
	{
		if (!Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned)
		{
			Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += new PlayerShip.OnPlayerShipSpawned(ShowCompletedOnLoad);
			return;
		}
		Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= new PlayerShip.OnPlayerShipSpawned(ShowCompletedOnLoad);

		if (!Singleton<EventManager>.Instance.HasParticipated)
			return;

		// For example, active version 7 with stored version 6 gives 1, which fetches the finished
		// board. A stored version of 4 gives 3, which shows the popup. A result of 0 or less does
		// nothing.
		int diff = ActiveLeaderboardVersion - Singleton<EventManager>.Instance.UserData.LeaderboardVersion;

		if (diff > 1)
		{
			Singleton<EventManager>.Instance.uiHandler.lastRewardPopup.Show();
		}
		else if (diff == 1)
		{
			GetSpecificLeaderboard(Singleton<EventManager>.Instance.UserData.LeaderboardVersion);
		}
	}

	/// <summary>
	/// Asks for only the top entry, because the response handler is what refreshes
	/// ActiveLeaderboardVersion, nextResetTime and the reset coroutine. No strips are built unless
	/// successCallback does so.
	/// </summary>
	public void GetLeaderboardVersionResetTime(Action successCallback = null)
	{
		tempLeaderboard.Clear();

		var leaderboardRequest = new GetLeaderboardRequest
		{
			StatisticName = Singleton<EventManager>.Instance.StatName,
			MaxResultsCount = 1
		};

		OnLeaderboardSuccess = successCallback;
		OnLeaderboardPopulateSuccess = null;

		PlayFab.PlayFabClientAPI.GetLeaderboard(leaderboardRequest, OnLeaderboardRecieved, OnPlayfabLeaderboardError);
	}

	public void CompareLeaderboardVersions()
    {
		int currentVersion = Singleton<EventManager>.Instance.UserData.LeaderboardVersion;

		if (ActiveLeaderboardVersion == currentVersion)
		{
			// The versions match, but server time has passed the known reset. In that case the
			// player's event data is reloaded and this comparison runs again with it.
			if (Singleton<TimeManager>.Instance.ServerTime > nextResetTime)
            {
				Singleton<EventManager>.Instance.GetPlayerEventData(CompareLeaderboardVersions);
            }
            else
            {
				GetLeaderboard();
			}
		}
		else
		{
			// Same rule as ShowCompletedOnLoad: a gap of exactly one shows the finished board, and
			// a larger gap shows the popup.
			if (ActiveLeaderboardVersion - currentVersion == 1)
				GetSpecificLeaderboard(currentVersion);
			else if (ActiveLeaderboardVersion - currentVersion > 1)
				Singleton<EventManager>.Instance.uiHandler.lastRewardPopup.Show();
		}
	}

	public void GetLeaderboard()
	{
		tempLeaderboard.Clear();

		Singleton<EventManager>.Instance.uiHandler.leaderboardWindow.ShowOnGoing();
		var leaderboardRequest = new GetLeaderboardRequest
		{
			StatisticName = Singleton<EventManager>.Instance.StatName,
			MaxResultsCount = 10,
			ProfileConstraints = new PlayerProfileViewConstraints()
			{
				ShowAvatarUrl = true,
				ShowDisplayName = true
			}
		};

		// Both callbacks are assigned before the request, because the asynchronous handlers read
		// these fields.
		OnLeaderboardSuccess = () =>
		{
            Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
            PopulateLeaderboard(tempLeaderboard);
        };

		OnLeaderboardPopulateSuccess = () =>
		{
			Singleton<EventManager>.Instance.uiHandler.leaderboardWindow.ShowOnGoing();
		};

		PlayFab.PlayFabClientAPI.GetLeaderboard(leaderboardRequest, OnLeaderboardRecieved, OnPlayfabLeaderboardError);
	}

	public void GetSpecificLeaderboard(int version)
	{
		tempLeaderboard.Clear();

        Singleton<UIManager>.Instance.AdTintPanel.Show();

        var leaderboardRequest = new GetLeaderboardRequest
		{
			StatisticName = Singleton<EventManager>.Instance.StatName,
			MaxResultsCount = 10,
			ProfileConstraints = new PlayerProfileViewConstraints()
			{
				ShowAvatarUrl = true,
				ShowDisplayName = true
			},
			Version = version
		};

		OnLeaderboardSuccess = () =>
		{
			Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
			PopulateLeaderboard(tempLeaderboard);
		};

		OnLeaderboardPopulateSuccess = () =>
        {
			Singleton<EventManager>.Instance.uiHandler.leaderboardWindow.ShowComplete();
		};

		// The specific-version handler leaves ActiveLeaderboardVersion and the reset coroutine
		// untouched, so viewing an old board keeps the current-version state.
		PlayFab.PlayFabClientAPI.GetLeaderboard(leaderboardRequest, OnSpecificLeaderboardRecieved, OnPlayfabLeaderboardError);
	}

	/// <summary>
	/// Fetches one entry centred on the player when the top ten lack them. The result is appended
	/// to tempLeaderboard before OnLeaderboardSuccess runs.
	/// </summary>
	private void GetSelfLeaderboard()
	{
		var leaderboardRequest = new GetLeaderboardAroundPlayerRequest
		{
			StatisticName = Singleton<EventManager>.Instance.StatName,
			MaxResultsCount = 1,
			ProfileConstraints = new PlayerProfileViewConstraints()
			{
				ShowAvatarUrl = true,
				ShowDisplayName = true
			},
			Version = selfLeaderboardVersion
		};

		PlayFab.PlayFabClientAPI.GetLeaderboardAroundPlayer(leaderboardRequest, OnSelfLeaderboardRecieved, OnPlayfabLeaderboardError);
	}

	private void PopulateLeaderboard(List<PlayerLeaderboardEntry> leaderboard)
	{
		currentLeaderboardData.Clear();

		for (int i = 0; i < leaderboard.Count; i++)
		{
			// Rank is PlayFab's 0-based Position plus one, so Position 0 becomes rank 1. The
			// appended self entry can carry a rank far beyond 10.
			bool isMe = leaderboard[i].PlayFabId == Singleton<LoginHandler>.Instance.PlayFabID;

			if (isMe)
			{
				myRank = leaderboard[i].Position + 1;
			}

			// Falls back to PlayFabId when the entry has no display name.
			currentLeaderboardData.Add(new LeaderboardData(leaderboard[i].DisplayName == null ? leaderboard[i].PlayFabId : leaderboard[i].DisplayName, leaderboard[i].StatValue, leaderboard[i].Position + 1, leaderboard[i].Profile.AvatarUrl, isMe));
		}

		// Sorting places an appended self entry, say rank 57, after the top ten.
		currentLeaderboardData = currentLeaderboardData.OrderBy(x => x.rank).ToList();

		Singleton<EventManager>.Instance.uiHandler.leaderboardWindow.ClearStrips();
		for (int i = 0; i < currentLeaderboardData.Count; i++)
        {
			currentLeaderboardData[i].uiComponent = Singleton<EventManager>.Instance.uiHandler.leaderboardWindow.AddStrip(currentLeaderboardData[i], i);
		}

		if (OnLeaderboardPopulateSuccess != null)
        {
			OnLeaderboardPopulateSuccess();
        }
	}

	private void OnLeaderboardRecieved(GetLeaderboardResult result)
	{
		Debug.Log("Received current leaderboard");

		ActiveLeaderboardVersion = result.Version;

		Singleton<UIManager>.Instance.topPanel.SetTimerandCounter(Singleton<EventManager>.Instance.IsRegisteredForCurrentLeaderboard);
		// A missing NextReset becomes DateTime.MaxValue, so server-time comparisons never see that
		// reset as passed.
		nextResetTime = result.NextReset.HasValue ? result.NextReset.Value : DateTime.MaxValue;

		// Each current-leaderboard response restarts the single reset coroutine.
		if (resetCoroutine != null)
		{
			StopCoroutine(resetCoroutine);
		}

		resetCoroutine = StartCoroutine(OnLeaderboardReset());
		// The response list replaces tempLeaderboard, and a self lookup then appends into this new
		// list.
		tempLeaderboard = result.Leaderboard;

		// If the player is absent from the results, success waits for OnSelfLeaderboardRecieved.
		if (result.Leaderboard.Find(x => x.PlayFabId == Singleton<LoginHandler>.Instance.PlayFabID) == null)
        {
			selfLeaderboardVersion = null;
			GetSelfLeaderboard();
        }
        else
        {
			if (OnLeaderboardSuccess != null)
            {
				OnLeaderboardSuccess();
			}

		}
	}

	private void OnSpecificLeaderboardRecieved(GetLeaderboardResult result)
	{
		Debug.Log("Received leaderboard version " + result.Version);

		tempLeaderboard = result.Leaderboard;

		if (result.Leaderboard.FindIndex(x => x.PlayFabId == Singleton<LoginHandler>.Instance.PlayFabID) == -1)
        {
			selfLeaderboardVersion = result.Version;
			GetSelfLeaderboard();
		}
        else
        {
			if (OnLeaderboardSuccess != null)
            {
				OnLeaderboardSuccess();
			}
		}
	}

	private void OnSelfLeaderboardRecieved(GetLeaderboardAroundPlayerResult result)
	{
		Debug.Log("Received self leaderboard");

		tempLeaderboard.AddRange(result.Leaderboard);

		if (OnLeaderboardSuccess != null)
		{
			OnLeaderboardSuccess();
		}
	}

	private void OnPlayfabLeaderboardError(PlayFab.PlayFabError error)
	{
        // Hides the tint panel that GetSpecificLeaderboard shows, even when the fetch fails.
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);

		Debug.Log("Error in fetching the leaderboard : " + error.ErrorMessage);
	}

	private void OnApplicationPause(bool state)
	{
		if (state)
        {
			// On pause after the known reset, with a logged-in client, the timer is dropped. The
			// button stays disabled until fresh event data arrives and the callback re-enables it.
			if (Singleton<TimeManager>.Instance.ServerTime > nextResetTime && PlayFab.PlayFabClientAPI.IsClientLoggedIn())
            {
				if (resetCoroutine != null)
				{
					StopCoroutine(resetCoroutine);
					resetCoroutine = null;
				}

                Singleton<UIManager>.Instance.topPanel.DisableLeadboardButton();
				Singleton<EventManager>.Instance.GetPlayerEventData(Singleton<UIManager>.Instance.topPanel.EnableLeadboardButton);
			}
		}
	}

	#endregion

	#region Coroutine

	/// <summary>
	/// Waits for server time to be set, then waits until the next server midnight and keeps the
	/// leaderboard button disabled for 300 seconds after it. It then refetches the version and
	/// reset time, shows the finished results and deletes the stored reset time.
	/// </summary>
	private IEnumerator OnLeaderboardReset()
    {
		yield return new WaitUntil(() => Singleton<TimeManager>.Instance.IsTimeSet);

		DateTime resetTime = DateTime.UtcNow;

		// At 22:30 the target is the next midnight, 5400 s away. During hour 0 the target is
		// today's midnight, so no first wait happens.
		if (Singleton<TimeManager>.Instance.ServerTime.Hour > 0)
        {
			resetTime = Singleton<TimeManager>.Instance.ServerTime.AddDays(1).Date;
		}
        else
        {
			resetTime = Singleton<TimeManager>.Instance.ServerTime.Date;
		}

		double timeToWait = (resetTime - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;

		if (timeToWait > 0)
        {
			WaitForSeconds waitStart = new WaitForSeconds((float)timeToWait);
			yield return waitStart;
		}

		// For example, at 00:02 this gives 180 s of disabled button. At 00:10 the result is
		// negative, so nothing further happens.
		double reEnableTime = (resetTime.AddSeconds(300) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;

		if (reEnableTime > 0)
        {
            Singleton<UIManager>.Instance.topPanel.DisableLeadboardButton();

			WaitForSeconds waitEnd = new WaitForSeconds((float)reEnableTime);
			yield return waitEnd;

            Singleton<UIManager>.Instance.topPanel.EnableLeadboardButton();
            GetLeaderboardVersionResetTime(ShowCompletedOnLoad);
			PlayerPrefs.DeleteKey("Reset_Time");
		}
	}

	#endregion
}
