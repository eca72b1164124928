using System;

/// <summary>
/// Saved in GameSaveData; AnalyticsConfig seeds entries for the values 0 to 5.
/// </summary>
[Serializable]
public enum TargetStore
{
	None,
	Test,
	GooglePlay
}
