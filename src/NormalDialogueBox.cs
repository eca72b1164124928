/*
 * Dialogue box that records its category for DialogueHandler's priority check and sizes its window
 * from the longest message. Once open, it blinks a prompt text, and it hides itself 3 seconds
 * after the last message finishes.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class NormalDialogueBox : DialogueBox
{
    [SerializeField]
    TextMeshProUGUI blinkTxt;

    Tween _hideCall;

    DialogueCategory _dialogueType;
    public DialogueCategory category{
        get{
            return _dialogueType;
        }
    }

    public void Show(NormalDialogueData data){
        _dialogueType = data.dialogueType;

        int lines = GetLineCount(data.messages);
        window.sizeDelta = new Vector2(window.sizeDelta.x,130+lines*15);
        
        base.Show(data);
    }

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
        blinkTxt.DOFade(1,.7f).SetLoops(-1,LoopType.Yoyo);
    }

    public override void Hide()
    {
        // Stops the looping blink tween before hiding.
        blinkTxt.DOKill();
        if (_hideCall != null) _hideCall.Kill();
        base.Hide();
    }

    protected override void MessagesComplete()
    {
        _hideCall = DOVirtual.DelayedCall(3,Hide);
        base.MessagesComplete();
    }

    int GetLineCount(string[] messages)
    {
        string largest = messages[0];
        for (int i = 0; i < messages.Length; i++)
        {
            if(messages[i].Length > largest.Length)
            {
                largest = messages[i];
            }
        }
        int LENGTH_PER_LINE = 30;
        // With 30 characters per line, a 65-character longest message gives 65/30+1 = 3 lines, so
        // the window height is 130+3*15 = 175.
        return (largest.Length / LENGTH_PER_LINE)+1;
    }
}
