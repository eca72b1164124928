/*
 * Groups dialogue by category, FTUE 0 through General 7, with no None or Total member.
 */
using UnityEngine;

public enum DialogueCategory
{
    FTUE,
    Expedition_Start,
    Expedition_Complete,
    Perk_Unlock,
    Ability_Unlock,
    Quest_Start,
    Quest_Complete,
    General
}
