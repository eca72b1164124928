/*
 * Shows a dialogue box that pauses the game and can carry an action button, with the button's
 * sprite and label chosen by whether the data is a claim. A screen tap hides the box and lifts the
 * pause, but a tap while a message is still typing only completes that message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CricticalDialogueBox : DialogueBox
{
    [SerializeField]
    private Image buttonGraphic;
    [SerializeField]
    private TMPro.TextMeshProUGUI btnTxt;
    [SerializeField]
    private CanvasGroup actionButtonCanvas;
    [SerializeField]
    private Sprite showMeImg;
    [SerializeField]
    private Sprite claimImg;

    System.Action buttonCallback;

    public void Show(CriticalDialogueData data){
        buttonGraphic.sprite = data.isClaim ? claimImg : showMeImg;
        btnTxt.text = data.isClaim ? "CLAIM" : "SHOW";
        buttonCallback = data.callback;
        // The button is active whenever a callback exists, but it stays transparent until
        // MessagesComplete sets its alpha to 1.
        actionButtonCanvas.gameObject.SetActive(buttonCallback != null);
        actionButtonCanvas.alpha = 0;
        GameManager.Instance.RequestPause(this);
        base.Show(data);
    }

    public override void OnOpenComplete()
    {
        // Taps are subscribed only after the open finishes, so a tap during the opening animation
        // can't hide the box.
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += OnTap;
        base.OnOpenComplete();
    }

    public override void Hide()
    {
        base.Hide();
        GameManager.Instance.StopPausing(this);
    }

    public void ActionButtonTrigger(){
        if(buttonCallback != null)
            buttonCallback();
    }

    void OnTap(Vector3 pos){
        if(message.isTyping){
            message.ForceCompleteMessage();
            return;
        }

        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= OnTap;
        Hide();
    }

    protected override void MessagesComplete()
    {
        actionButtonCanvas.alpha =1;
        base.MessagesComplete();
    }
}
