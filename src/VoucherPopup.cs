using TMPro;
using UnityEngine;

/// <summary>
/// Voucher entry: its button redeems the typed code and stays open to show the outcome.
/// </summary>
public class VoucherPopup : OneButtonPopup
{
	public override void PrimaryButtonTrigger()
	{
		Singleton<VoucherValidationHandler>.Instance.RedeemVoucher(this.codeInput.text);
	}

	public void UpdateMessage(string msg)
	{
		this.descriptionTxt.text = msg;
	}

	[SerializeField]
	private TMP_InputField codeInput;
}
