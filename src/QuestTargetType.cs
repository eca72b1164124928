using System;

/// <summary>
/// Absolute copies the tracked value; Relative adds what was gained since the quest started.
/// </summary>
[Serializable]
public enum QuestTargetType
{
	None,
	Absolute,
	Relative
}
