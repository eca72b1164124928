/*
 * Holds first and last login times as strings, both starting as DateTime.MinValue in
 * current-culture format.
 */
using System;

[Serializable]
public class DailyLoginData
{
    public string FirstLoginTime;
    public string LastLoginTime;

    public DailyLoginData()
    {
        FirstLoginTime = DateTime.MinValue.ToString();
        LastLoginTime = DateTime.MinValue.ToString();
    }
}
