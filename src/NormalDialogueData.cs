/*
 * Dialogue data with a category that DialogueHandler uses to rank normal messages.
 */
using UnityEngine;

[System.Serializable]
public class NormalDialogueData : DialogueData
{
    public DialogueCategory dialogueType;
}
