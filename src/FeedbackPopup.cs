/// <summary>
/// Asks for feedback; its button opens the mail window the caller passes.
/// </summary>
public class FeedbackPopup : OneButtonPopup
{
}
