using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Purchase confirmation for a shop item; the answer goes to the box waiting on
/// OnPurchaseClicked.
/// </summary>
public class ShopPopup : UIPopup
{
	public bool isOnScreen
	{
		get
		{
			return this._isOnScreen;
		}
	}

	public void Show(ShopItem item, Sprite icon, string cost, TMP_FontAsset font)
	{
		this.icon.sprite = icon;
		this.headerTxt.text = Language.Get(item.itemName);
		string description = Language.Get(item.Description);
		if (item.Type == ShopItemType.GoldBurst)
		{
			// Same amount as the shop box shows.
			description = description.Replace("X", Singleton<ShopManager>.Instance.GoldenShipmentGoldAmount.DoubleToFormattedString());
		}
		this.descriptionTxt.text = description;
		this.costTxt.text = cost;
		this.costTxt.font = font;
		base.Show();
	}

	public void PurchaseTrigger()
	{
		ShopPopup.Answer(true);
		base.Hide();
	}

	/// <summary>
	/// Closing without buying answers false, so the waiting box lets go of the event.
	/// </summary>
	public override void Hide()
	{
		ShopPopup.Answer(false);
		base.Hide();
	}

	private static void Answer(bool result)
	{
		if (ShopPopup.OnPurchaseClicked != null)
		{
			ShopPopup.OnPurchaseClicked(result);
		}
	}

	public override void OnOpenComplete()
	{
		base.OnOpenComplete();
		this._isOnScreen = true;
	}

	public override void OnCloseComplete()
	{
		base.OnCloseComplete();
		this._isOnScreen = false;
	}

	public static ShopPopup.PurchaseClicked OnPurchaseClicked;

	public Button actionButton;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private TextMeshProUGUI headerTxt;

	[SerializeField]
	private TextMeshProUGUI descriptionTxt;

	[SerializeField]
	private TextMeshProUGUI costTxt;

	private bool _isOnScreen;

	public delegate void PurchaseClicked(bool result);
}
