using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Announces a bought consumable and applies its effect once the delivery time has passed.
/// </summary>
public class PayloadPanel : MonoBehaviour
{
	public void ShowPayloadUI(ShopGameItem item)
	{
		base.gameObject.SetActive(true);
		this.itemTxt.text = Language.Get(item.itemName);
		DOVirtual.DelayedCall(this.deliveryTime, delegate
		{
			item.TriggerEffect();
			this.gameObject.SetActive(false);
		});
	}

	[SerializeField]
	private TextMeshProUGUI itemTxt;

	[SerializeField]
	private float deliveryTime = 1.5f;
}
