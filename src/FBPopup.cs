/// <summary>
/// Facebook login reminder.
/// </summary>
public class FBPopup : UIPopup
{
}
