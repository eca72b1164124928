/*
 * Runs a two-sided conversation from a GalaxyMessageDataSet, sliding a left or right panel in and
 * typing each message as the player advances. ShowDialogueSet pauses the game, clears both texts
 * and parks the panels off-screen. A coroutine then waits until the player ship has spawned, shows
 * the background, and either pops an incoming box that leads to the first message after 1.5
 * seconds or shows that message directly. After the last message, the next call ends the set,
 * unpauses and raises OnDialogueSetComplete; the static isShowing flag reports whether a set is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class GalaxyDialogue : MonoBehaviour
{
    [SerializeField]
    private RectTransform leftDialogue;

    [SerializeField]
    private RectTransform rightDialogue;

    [SerializeField]
    private GameObject bg;
    
    [SerializeField]
    private RectTransform incomingMessageBox;

    [SerializeField]
    private Button tapButton;

    [SerializeField]
    private Image leftChar;
    [SerializeField]
    private Image rightChar;

    [SerializeField]
    private RectTransform leftMsgHolder;
    [SerializeField]
    private RectTransform rightMsgHolder;

    [SerializeField]
    private TextMeshProUGUI left_char_name;
    [SerializeField]
    private TextMeshProUGUI right_char_name;

    [SerializeField]
    private TypewriterText leftMsg;
    [SerializeField]
    private TypewriterText rightMsg;

    GalaxyMessageDataSet currentMessageSet;
    Coroutine dialogueCoroutine;
    Tween delayedCall;

    int dialogueIndex;

    public static bool isShowing = false;

    public void ShowDialogueSet(GalaxyMessageDataSet messageSet)
    {
        isShowing = true;
        dialogueIndex = 0;

        // Taps are blocked until the first ShowNext call enables the button.
        tapButton.interactable = false;

        GameManager.Instance.RequestPause(this);

        leftMsg.ClearText();
        rightMsg.ClearText();

        leftDialogue.anchoredPosition = new Vector2(-1000, leftDialogue.anchoredPosition.y);
        rightDialogue.anchoredPosition = new Vector2(1000, leftDialogue.anchoredPosition.y);

        currentMessageSet = messageSet;
        StartCoroutine(WaitForPlayerShip());
    }

    IEnumerator WaitForPlayerShip(){
        yield return new WaitUntil(()=>{
            return GameManager.Instance.PlayerShipObject.HasSpawned;
        });

        bg.SetActive(true);

        if(currentMessageSet.showIncoming){
            incomingMessageBox.localScale = Vector3.zero;
            incomingMessageBox.gameObject.SetActive(true);
            incomingMessageBox.DOScale(Vector3.one,.3f).SetEase(Ease.OutBack);
            delayedCall = DOVirtual.DelayedCall(1.5f,ShowNext);
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_INCOMING);
        }else{
            ShowNext();
        }
    }

    
    void DelayedDialogueSet()
    {
        dialogueCoroutine = StartCoroutine(LoopDialogueSet());
    }

    /// <summary>
    /// Advances by calling ShowNext every 1.5 seconds until dialogueIndex reaches the message
    /// count, then ends the set. A tick that lands while text is still typing only completes it, so
    /// that tick doesn't advance the index.
    /// </summary>
    IEnumerator LoopDialogueSet(){
        WaitForSeconds wait = new WaitForSeconds(1.5f);
        WaitForSeconds wait_end = new WaitForSeconds(2f);

        while(dialogueIndex < currentMessageSet.messages.Count){
            ShowNext();
            yield return wait;
        }

        EndDialogueSet();
    }

    /// <summary>
    /// Both character images and names take the sender's values; only the panel for message.side is
    /// shown.
    /// </summary>
    void ShowDialogue(GalaxyMessageData message){
        leftChar.sprite = message.sender;
        rightChar.sprite = message.sender;
        left_char_name.text = message.sender_name;
        right_char_name.text = message.sender_name;

        if(message.side == AllySide.Left){
            // DOKill(true) completes any running tween on the panel, such as a slide-out, before
            // the panel is shown again.
            leftDialogue.DOKill(true);

            // The panel slides in only if it was hidden, so consecutive messages on the same side
            // don't re-animate.
            if(!leftDialogue.gameObject.activeSelf){
                leftDialogue.DOAnchorPosX(360f,.2f).SetEase(Ease.Linear);
            }
            leftDialogue.gameObject.SetActive(true);

            // The other panel slides off to 1000 and is deactivated when its tween completes.
            rightDialogue.DOAnchorPosX(1000f,.15f).SetEase(Ease.Linear)
                        .OnComplete(()=>{
                            rightDialogue.gameObject.SetActive(false);
                        });
        }

        if(message.side == AllySide.Right){
            rightDialogue.DOKill(true);
            if(!rightDialogue.gameObject.activeSelf){
                rightDialogue.DOAnchorPosX(-360f,.2f).SetEase(Ease.Linear);
            }

            leftDialogue.DOAnchorPosX(-1000f,.15f).SetEase(Ease.Linear)
                        .OnComplete(()=>{
                            leftDialogue.gameObject.SetActive(false);
                        });

            rightDialogue.gameObject.SetActive(true);
        }

        if(message.side == AllySide.Left)
        {
            leftMsg.DoType(message.message, 0f);
        }
        else
        {
            rightMsg.DoType(message.message, 0f);
        }
    }

    public void ShowNext(){
        tapButton.interactable = true;
        // The first call of a set plays UI_DIALOGUE and later calls play UI_MENU_CLOSE, even when
        // the call only completes typing.
        if (dialogueIndex > 0)
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DIALOGUE);
        }
        // Advancing while text is typing completes both texts and returns without moving the
        // index, so the next call moves on.
        if (leftMsg.isTyping || rightMsg.isTyping){
            leftMsg.ForceCompleteMessage();
            rightMsg.ForceCompleteMessage();
            return;
        }

        // With 3 messages, calls at indices 0, 1 and 2 show them, and the fourth call ends the
        // set.
        if(dialogueIndex >= currentMessageSet.messages.Count)
        {
            EndDialogueSet();
            return;
        }

        ShowDialogue(currentMessageSet.messages[dialogueIndex]);
        dialogueIndex++;
        incomingMessageBox.DOScale(Vector3.zero,.15f).OnComplete(()=>{
            incomingMessageBox.gameObject.SetActive(false);
        });
    }

    public delegate void DialogueSetComplete();
    public DialogueSetComplete OnDialogueSetComplete;
    
    public void EndDialogueSet(){

        if(OnDialogueSetComplete != null)
            OnDialogueSetComplete();

        // Stops the auto-advance coroutine if one was started.
        if(dialogueCoroutine != null)
            StopCoroutine(dialogueCoroutine);
        dialogueCoroutine = null;

        leftDialogue.gameObject.SetActive(false);
        rightDialogue.gameObject.SetActive(false);
        GameManager.Instance.StopPausing(this);

        isShowing = false;

        incomingMessageBox.DOScale(Vector3.zero,.15f).OnComplete(()=>{
            incomingMessageBox.gameObject.SetActive(false);
        });

        bg.SetActive(false);
    }
}
