/*
 * Serializable kind of quest: Common is value 0, SCRIPTED value 1.
 */
using System;

[Serializable]
public enum QuestType
{
	Common,
	SCRIPTED
}
