/// <summary>
/// Shown when gold runs short.
/// </summary>
public class NoGoldPopup : UIPopup
{
}
