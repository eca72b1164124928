using System;

/// <summary>
/// Start and end of the event; isDefault stays true while no real dates are set.
/// </summary>
[Serializable]
public class EventDates
{
	public DateTime StartDate;
	public DateTime EndDate;
	public bool isDefault = true;
}
