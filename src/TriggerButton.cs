/*
 * Button that, after Unity's own pointer handling, passes each press and release to the handlers
 * set on ButtonDownEvent and ButtonUpEvent.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Button that also reports presses and releases, for hold-to-upgrade.
/// </summary>
public class TriggerButton : Button
{
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (this.ButtonDownEvent != null)
		{
			this.ButtonDownEvent(eventData);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		if (this.ButtonUpEvent != null)
		{
			this.ButtonUpEvent(eventData);
		}
	}

	/// <summary>
	/// Stays null until a handler is attached, and then each press calls it with that press's
	/// pointer data.
	/// </summary>
	public TriggerButton.ButtonEvent ButtonDownEvent;

	public TriggerButton.ButtonEvent ButtonUpEvent;

	public delegate void ButtonEvent(PointerEventData eventData);
}
