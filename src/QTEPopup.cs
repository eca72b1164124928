using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the two bonus popups: shows the QTE's data with its amounts in place of X and Y, and
/// returns to the "Popups" pool once closed.
/// </summary>
public class QTEPopup : UIPopup
{
	public void Show(QTEPopupData data, string msg, string msg2)
	{
		this._data = data;
		this.titleTxt.text = data.title;
		string description = data.description;
		if (msg != null)
		{
			description = description.Replace("X", msg);
		}
		if (!string.IsNullOrEmpty(msg2))
		{
			description = description.Replace("Y", msg2);
		}
		this.descriptionTxt.text = description;
		this.icon.sprite = data.icon;
		this.discountTag.SetActive(data.showDiscount);
		base.Show();
	}

	public override void OnCloseComplete()
	{
		base.OnCloseComplete();
		Singleton<PopUpManager>.Instance.UnloadPopup(base.transform);
	}

	[SerializeField]
	protected TextMeshProUGUI titleTxt;

	[SerializeField]
	protected TextMeshProUGUI descriptionTxt;

	[SerializeField]
	protected Image icon;

	[SerializeField]
	protected GameObject discountTag;

	protected QTEPopupData _data;
}
