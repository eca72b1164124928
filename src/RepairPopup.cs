using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers to repair a deactivated fleet ship at once for its crystal cost.
/// </summary>
public class RepairPopup : UIPopup
{
	public void Show(FleetShip ship)
	{
		this._ship = ship;
		this.nameTxt.text = Language.Get(ship.Name);
		this.icon.sprite = ship.Icon;
		this.UpdateRepairData();
		base.Show();
	}

	private void Update()
	{
		if (this._ship == null)
		{
			return;
		}
		// The ship can finish its repair on its own while the popup is open.
		if (this._ship.CurrentState != FleetShipState.Deactivated)
		{
			this._ship = null;
			this.Hide();
			return;
		}
		this.UpdateRepairData();
	}

	private void UpdateRepairData()
	{
		TimeSpan timeLeft = TimeSpan.FromSeconds(this._ship.RepairTimeLeft);
		this.timerTxt.text = string.Format("{0:00}:{1:00}", timeLeft.Minutes, timeLeft.Seconds);
		this.costTxt.text = "<sprite=0>" + this._ship.RepairCost;
	}

	/// <summary>
	/// A cost under 1 crystal (under half a minute left) repairs for free.
	/// </summary>
	public void RepairTrigger()
	{
		int cost = this._ship.RepairCost;
		if (cost >= 1)
		{
			if (Singleton<CurrencyManager>.Instance.Crystals.Visual < cost)
			{
				Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
				return;
			}
			Singleton<CurrencyManager>.Instance.Crystals.Decrement(cost);
		}
		this._ship.FinishRepair();
		this._ship = null;
		this.Hide();
	}

	[SerializeField]
	private TextMeshProUGUI nameTxt;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private TextMeshProUGUI timerTxt;

	[SerializeField]
	private TextMeshProUGUI costTxt;

	private FleetShip _ship;
}
