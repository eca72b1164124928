/*
 * Show must run before CollectTrigger, since it stores the cost and, through the base Show, the
 * data whose premium type is rewarded; a short balance leaves this popup open and opens the
 * no-crystals popup.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Premium bonus: collecting pays its crystal cost and grants the premium reward.
/// </summary>
public class PremiumQTEPopup : QTEPopup
{
	public void Show(QTEPopupData data, int cost, string msgValue)
	{
		this._cost = cost;
		this.costTxt.text = "<sprite=0>" + cost;
		// With no second message only X in the description is replaced, and any Y stays as
		// written.
		base.Show(data, msgValue, null);
	}

	public void CollectTrigger()
	{
		// The check reads the shown crystal balance, Visual.
		if (Singleton<CurrencyManager>.Instance.Crystals.Visual < this._cost)
		{
			Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
			return;
		}
		Singleton<CurrencyManager>.Instance.Crystals.Decrement(this._cost);
		Singleton<QTEManager>.Instance.RewardPremiumQTE(this._data.premiumType);
		this.Hide();
	}

	[SerializeField]
	private TextMeshProUGUI costTxt;

	private int _cost;
}
