/*
 * Enemy dialogue box whose window height grows with its longest message. It hides itself 1.5
 * seconds after all messages finish, and hiding earlier kills that pending call.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyDialgogueBox : DialogueBox
{
    Tween _hideCall;

    [SerializeField]
    int minCharsPerLine = 40;
    [SerializeField]
    int lineHeight = 15;
    [SerializeField]
    float defaultY = 130;

    public void Show(DialogueData data)
    {
        int lines = GetLineCount(data.messages);
        window.sizeDelta = new Vector2(window.sizeDelta.x,defaultY+lines*lineHeight);
        base.Show(data);
    }

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
    }

    public override void Hide()
    {
        if (_hideCall != null) _hideCall.Kill();
        base.Hide();
    }

    protected override void MessagesComplete()
    {
        _hideCall = DOVirtual.DelayedCall(1.5f,Hide);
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

        // Integer division plus one: with minCharsPerLine 40, a 95-character longest message gives
        // 95/40+1 = 3 lines, so the height is 130+3*15 = 175 with the defaults.
        return (largest.Length / minCharsPerLine)+1;
    }
}
