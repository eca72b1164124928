/*
 * Follow-us window with a one-time crystal reward for each of four social links. Each link's state
 * sits in the saved settings array followDone at fixed indices 0 to 3, where 0 means unpaid and 1
 * means paid. Show refreshes the four labels from that array. Each press handler opens its URL,
 * pays the reward only if its flag is still 0, then sets the flag and hides the label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FollowUsPage : UIWindow
{
	[SerializeField]
	private string facebookURL;

	[SerializeField]
	private string twitterURL;

	[SerializeField]
	private string instaURL;

	[SerializeField]
	private string youtubeURL;

	[SerializeField]
	private TextMeshProUGUI fbRewardTxt;

	[SerializeField]
	private TextMeshProUGUI twitterRewardTxt;

	[SerializeField]
	private TextMeshProUGUI instaRewardTxt;

	[SerializeField]
	private TextMeshProUGUI youtubeRewardTxt;

	/// <summary>
	/// Crystal count paid on each link's first press and shown on its label.
	/// </summary>
	[SerializeField]
	private int followReward;

	public override void Show()
	{
		base.Show();

		AudioManager.Instance.PlaySFX (AudioConstants.UI_MENU_OPEN);

		UpdateRewardText (SaveManager.Instance.WorkingGameData.Settings.followDone [0], fbRewardTxt);
		UpdateRewardText (SaveManager.Instance.WorkingGameData.Settings.followDone [1], twitterRewardTxt);
		UpdateRewardText (SaveManager.Instance.WorkingGameData.Settings.followDone [2], instaRewardTxt);
		UpdateRewardText (SaveManager.Instance.WorkingGameData.Settings.followDone [3], youtubeRewardTxt);

		AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:Follow_Window");
	}

	public void FacebookPresed()
	{
		Application.OpenURL(facebookURL);
		// The flag is checked before it is set, so later presses still open the link but pay
		// nothing. For example, the first press sees 0 and pays followReward; the second sees 1.
		if(SaveManager.Instance.WorkingGameData.Settings.followDone[0] == 0)
		{
			CrystalSpawner.Instance.Explode (followReward, 2);
		}
		SaveManager.Instance.WorkingGameData.Settings.followDone [0] = 1;
		UpdateRewardText (1, fbRewardTxt);
		AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:FB_Follow_Pressed");
	}

	public void TwitterPressed()
	{
		Application.OpenURL (twitterURL);
		if(SaveManager.Instance.WorkingGameData.Settings.followDone[1] == 0)
		{
			CrystalSpawner.Instance.Explode (followReward, 2);
		}
		SaveManager.Instance.WorkingGameData.Settings.followDone [1] = 1;
		UpdateRewardText (1, twitterRewardTxt);
		AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:Twitter_Follow_Pressed");
	}

	public void InstagramPressed()
	{
		Application.OpenURL (instaURL);
		if(SaveManager.Instance.WorkingGameData.Settings.followDone[2] == 0)
		{
			CrystalSpawner.Instance.Explode (followReward, 2);
		}
		SaveManager.Instance.WorkingGameData.Settings.followDone [2] = 1;
		UpdateRewardText (1, instaRewardTxt);
		AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:Instagram_Follow_Pressed");
	}

	public void YoutubePressed()
	{
		Application.OpenURL (youtubeURL);
		if(SaveManager.Instance.WorkingGameData.Settings.followDone[3] == 0)
		{
			CrystalSpawner.Instance.Explode (followReward, 2);
		}
		SaveManager.Instance.WorkingGameData.Settings.followDone [3] = 1;
		UpdateRewardText (1, youtubeRewardTxt);
		AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:Youtube_Follow_Pressed");
	}

	private void UpdateRewardText(int followDone, TextMeshProUGUI label)
	{
		// A value of 1 hides the label. Any other value shows the localized INFO_FREE word in
		// capitals, two spaces, the crystal sprite and the reward.
		if (followDone == 1) {
			label.gameObject.SetActive (false);
		} 
		else {
			label.text = Language.Get("INFO_FREE").ToUpper() + "  <sprite=0>" + followReward;
		}

		// Runs once per label, so each Show makes four menu updates.
		UIManager.Instance.menuWindow.UpdateFollowReward ();
	}
}
