/*
 * Serializable dialogue payloads; the critical variant adds an action callback and a claim flag.
 */
using UnityEngine;

[System.Serializable]
public class CriticalDialogueData : DialogueData
{
    public System.Action callback;
    public bool isClaim;
}

[System.Serializable]
public class DialogueData{
    public string assigneeName;
    public Sprite assigneeIcon;
    [Multiline]
    public string[] messages;
}
