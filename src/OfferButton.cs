using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The offer icon; shows how long the offer has left.
/// </summary>
public class OfferButton : MonoBehaviour
{
	private void Update()
	{
		TimeSpan left = this.handler.remainingOfferTime;
		this.timerTxt.text = string.Format("{0:00}:{1:00}:{2:00}", left.Hours + left.Days * 24, left.Minutes, left.Seconds);
	}

	[SerializeField]
	private OfferHandler handler;

	[SerializeField]
	private TextMeshProUGUI timerTxt;
}
