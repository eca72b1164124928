using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One-button popup with a second button that closes it and runs the caller's second action.
/// </summary>
public class TwoButtonPopup : OneButtonPopup
{
	public void Show(PopupData data, Action action, Action secondaryAction)
	{
		this._secondaryAction = secondaryAction;
		this.button2Txt.text = data.button2Txt;
		base.Show(data, action);
	}

	public void SecondaryButtonTrigger()
	{
		this.Hide();
		if (this._secondaryAction != null)
		{
			this._secondaryAction();
		}
	}

	[SerializeField]
	protected TextMeshProUGUI button2Txt;

	protected Action _secondaryAction;
}
