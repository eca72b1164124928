using UnityEngine;

/// <summary>
/// Free bonus paid for by a rewarded ad; like the other ad offers, it still rewards when no ad is
/// ready.
/// </summary>
public class AdQTEPopup : QTEPopup
{
	public void CollectTrigger()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Singleton<PopUpManager>.Instance.ShowNoInternet();
			return;
		}
		// The popup is pooled, so the type is kept for a reward that arrives after it closed.
		AdQTEType adType = this._data.adType;
		if (Singleton<AdsManager>.Instance.isAdReady)
		{
			Singleton<AdsManager>.Instance.ShowRewardedAd(() => Singleton<QTEManager>.Instance.RewardAdQTE(adType, false), "qte");
		}
		else
		{
			Singleton<PopUpManager>.Instance.ShowNoAds(false);
			Singleton<QTEManager>.Instance.RewardAdQTE(adType, false);
		}
		this.Hide();
	}
}
