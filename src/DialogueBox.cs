/*
 * Base popup that types a list of messages one after another through a TypewriterText. Show stores
 * the data and resets the index. Once opening finishes, OnOpenComplete subscribes ShowNextMessage
 * to the typing-complete event and types the first message, so each finished message starts the
 * next. When the list runs out, MessagesComplete unsubscribes, and after the close finishes
 * OnDialogueClosed is raised.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogueBox : UIPopup
{
    public TextMeshProUGUI assigneeName;
    public Image assigneeIcon;

    public TypewriterText message;
    protected string[] messageList;
    protected int currentMessageIndex;

    public delegate void OnDialogueClose();
    public OnDialogueClose OnDialogueClosed;

    protected Animator _anim;

    public void Show(DialogueData data){
        message.ClearText();
        // Starts at -1 so the first ShowNextMessage call increments it to 0.
        currentMessageIndex = -1;

        if(assigneeIcon != null){
            assigneeIcon.gameObject.SetActive(data.assigneeIcon != null);
            assigneeIcon.sprite = data.assigneeIcon;
        }

        if(assigneeName != null){
            assigneeName.text = data.assigneeName;
        }

        messageList = data.messages;

        base.Show();
    }

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
        if(_anim != null){
            _anim.enabled = true;
        }
        message.OnTypingComplete += ShowNextMessage;
        ShowNextMessage();
    }

    public override void OnCloseComplete()
    {
        base.OnCloseComplete();
        message.OnTypingComplete-= ShowNextMessage;
        
        if(OnDialogueClosed != null){
            OnDialogueClosed();
        }
    }

    protected override void AnimateOpen()
    {
        _isAnimating = true;
        if(_anim == null){
            _anim = GetComponent<Animator>();
        }
        if(_anim != null){
            _anim.enabled = true;
        }else{
            // When the object has no Animator, OnOpenComplete is called directly so the messages
            // still start.
            OnOpenComplete();
        }
    }

    protected override void AnimateClose()
    {
        _isAnimating = true;
        if(_anim == null){
            _anim = GetComponent<Animator>();
        }
        if(_anim != null){
            _anim.enabled = true;
            _anim.SetTrigger("Close");
        }else{
            OnCloseComplete();
        }
    }

    void ShowNextMessage()
    {
        currentMessageIndex ++;

        // With an empty messages array, the first call goes straight to MessagesComplete.
        if(currentMessageIndex >= messageList.Length){
            MessagesComplete();
            return;
        }

        // The first message passes 0 as DoType's second argument and later ones pass 1.5f; with
        // three messages, indices 0, 1 and 2 get 0, 1.5 and 1.5, and index 3 calls
        // MessagesComplete.
        message.DoType(messageList[currentMessageIndex],currentMessageIndex==0?0:1.5f);
    }

    protected virtual void MessagesComplete()
    {
        message.OnTypingComplete -= ShowNextMessage;
    }
}
