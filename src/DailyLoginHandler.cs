using System;

public class DailyLoginHandler : Singleton<DailyLoginHandler>, ISaveable
{
	public DateTime FirstLoginTime;

	public DateTime LastLoginTime;

	public void Init()
	{
		DateTime date = Singleton<TimeManager>.Instance.ServerTime.Date;
		DateTime date2 = LastLoginTime.Date;
		// Only the date part is compared; a last login on an earlier day is moved forward to
		// today.
		switch (date2.CompareTo(date))
		{
		case -1:
		{
			LastLoginTime = date;
			break;
		}
		case 1:
			UnityEngine.Debug.LogError("Last day was in the future!?!?");
			break;
		}
	}

	public void Save()
	{
		Singleton<SaveManager>.Instance.WorkingGameData.Login.LastLoginTime = LastLoginTime.ToString("s");
		Singleton<SaveManager>.Instance.WorkingGameData.Login.FirstLoginTime = FirstLoginTime.ToString("s");
	}

	public void Load()
	{
		DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.Login.LastLoginTime, out LastLoginTime);
		DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.Login.FirstLoginTime, out FirstLoginTime);
		// A stored value equal to DateTime.MinValue, or one that doesn't parse in the current
		// culture, counts as never set and is replaced by today's server date.
		if (FirstLoginTime == DateTime.MinValue)
		{
			FirstLoginTime = Singleton<TimeManager>.Instance.ServerTime.Date;
		}
		if (LastLoginTime == DateTime.MinValue)
		{
			LastLoginTime = Singleton<TimeManager>.Instance.ServerTime.Date;
		}
	}
}
