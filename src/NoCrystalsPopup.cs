/// <summary>
/// Shown when crystals run short; its three bars sell the small, middle and large crystal packs.
/// </summary>
public class NoCrystalsPopup : UIPopup
{
	public ShopSKUBox MinSKUBar;

	public ShopSKUBox MidSKUBar;

	public ShopSKUBox MaxSKUBar;
}
