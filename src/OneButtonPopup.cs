using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup whose button runs the caller's action; pooled copies return to the "Popups" pool
/// once closed.
/// </summary>
public class OneButtonPopup : UIPopup
{
	public void Show(PopupData data, Action action)
	{
		this._action = action;
		this._hideOnAction = data.hideOnAction;
		this._canClose = data.canClose;
		this.titleTxt.text = data.title;
		this.descriptionTxt.text = data.description;
		this.icon.gameObject.SetActive(data.hasIcon);
		this.icon.sprite = data.icon;
		this.button1Txt.text = data.button1Txt;
		this.closeButton.SetActive(data.canClose);
		base.Show();
	}

	public virtual void PrimaryButtonTrigger()
	{
		if (this._action != null)
		{
			this._action();
		}
		if (this._hideOnAction)
		{
			this.Hide();
		}
	}

	public override void OnCloseComplete()
	{
		base.OnCloseComplete();
		// Does nothing for popups placed in the scene, since only spawned ones are despawned.
		Singleton<PopUpManager>.Instance.UnloadPopup(base.transform);
	}

	[SerializeField]
	protected TextMeshProUGUI titleTxt;

	[SerializeField]
	protected TextMeshProUGUI descriptionTxt;

	[SerializeField]
	protected Image icon;

	[SerializeField]
	protected TextMeshProUGUI button1Txt;

	[SerializeField]
	protected GameObject closeButton;

	protected Action _action;

	protected bool _hideOnAction;
}
