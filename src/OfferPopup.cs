/// <summary>
/// The timed Hyper Drone offer; OfferHandler.ClaimOffer closes it once bought.
/// </summary>
public class OfferPopup : UIPopup
{
	public void BuyTrigger()
	{
		Singleton<PurchaseManager>.Instance.BuyDrone();
	}
}
