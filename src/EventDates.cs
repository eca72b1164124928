using System;
using System.Globalization;

/// <summary>
/// Start and end of the event in server time, set on the scene's EventManager as text (Unity does not
/// serialize a DateTime), e.g. "2026-10-20 00:00"; isDefault while no real dates are set.
/// </summary>
[Serializable]
public class EventDates
{
	public string Start;
	public string End;

	public DateTime StartDate { get { return Parse(Start); } }
	public DateTime EndDate { get { return Parse(End); } }
	public bool isDefault { get { return string.IsNullOrEmpty(Start) || string.IsNullOrEmpty(End); } }

	static DateTime Parse(string date)
	{
		DateTime parsed;
		DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed);
		return parsed;
	}
}
