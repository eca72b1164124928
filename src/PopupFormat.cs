using System;

/// <summary>
/// Layout kind of a PopupData; the code names no value.
/// </summary>
[Serializable]
public enum PopupFormat
{
}
