/*
 * Wraps a DateTime as a display string plus its ToBinary value, with implicit conversions in both
 * directions; converting back to DateTime uses only the binary value and never parses the string.
 */
using System;

[Serializable]
public class SerializedDateTime
{
    public string value;
    private long _savedValue;

    public SerializedDateTime()
    {
        value = DateTime.MinValue.ToString("M/dd/yyyy || HH::mm::ss");
        _savedValue = DateTime.MinValue.ToBinary();
    }
    public long savedValue
    {
        get { return _savedValue; }
    }

    public static implicit operator DateTime(SerializedDateTime jdt)
    {
        return DateTime.FromBinary(jdt._savedValue);
    }

    public static implicit operator SerializedDateTime(DateTime dt)
    {
        return new SerializedDateTime { value = dt.ToString("M/dd/yyyy || HH::mm::ss"), _savedValue = dt.ToBinary() };
    }
}
