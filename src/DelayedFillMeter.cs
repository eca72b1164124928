using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fill bar with a second bar that lags behind a drop and catches up in Update.
/// </summary>
public class DelayedFillMeter : MonoBehaviour
{
	private void Update()
	{
		if (this.fill.fillAmount < this.delayedFill.fillAmount)
		{
			// Closes about 5 times the gap each second, as the enemy HP bar does.
			this.delayedFill.fillAmount = Mathf.MoveTowards(this.delayedFill.fillAmount, this.fill.fillAmount, Time.deltaTime * (this.delayedFill.fillAmount - this.fill.fillAmount) * 5f);
		}
		else
		{
			this.delayedFill.fillAmount = this.fill.fillAmount;
		}
	}

	/// <summary>
	/// Sets the value that counts as full and shows the bar full at once.
	/// </summary>
	public void SetFull(double max)
	{
		this._max = max;
		this.fill.fillAmount = 1f;
		this.delayedFill.fillAmount = 1f;
	}

	public void SetFill(double current)
	{
		this.FillByPercent((float)(current / this._max));
	}

	public void FillByPercent(float percent)
	{
		this.fill.fillAmount = Mathf.Clamp01(percent);
	}

	[SerializeField]
	private Image fill;

	[SerializeField]
	private Image delayedFill;

	private double _max = 1.0;
}
