/*
 * Plays a quest banner. ShowFeedback sets the icon, resets all animated state, and builds a
 * Sequence: the holders slide in, the message holder fades in, the text blinks and slowly grows,
 * and the group fades out. The fade-out calls onComplete, which kills the sequence and deactivates
 * the object.
 */
using DG.Tweening;
using UnityEngine;
using FenroNia;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;


public class QuestFeedbackObj : MonoBehaviour
{

    public RectTransform leftHolder;
    public RectTransform rightHolder;

    public Image leftIcon;
    public Image rightIcon;
    public Image scalingIcon;
    public CanvasGroup objCanvasGroup;
    public CanvasGroup msgHolder;
    public TextMeshProUGUI msg;

    public Vector2 defaultLeftPos;
    public Vector2 defaultRightPos;

    public Color defaultMsgColor;
    

    Sequence tweener;

    public bool isPlaying
    {
        get
        {
            return tweener == null ? false : tweener.IsPlaying();
        }
    }

    public void ShowFeedback(Sprite icon)
    {
        gameObject.SetActive(true);

        leftIcon.sprite = icon;
        rightIcon.sprite = icon;
        scalingIcon.sprite = icon;

       

        tweener = DOTween.Sequence();
        msgHolder.alpha = 0f;
        objCanvasGroup.alpha = 1f;
        scalingIcon.color = Color.white;
        leftHolder.anchoredPosition = defaultLeftPos;
        rightHolder.anchoredPosition = defaultRightPos;
        scalingIcon.rectTransform.localScale = Vector3.one;
        // The text scale and color are reset because the previous show grew and blinked them.
        msg.transform.localScale = Vector3.one;

        msg.color = defaultMsgColor;

        tweener.Append(leftHolder.DOMoveX(0f, 0.15f).SetEase(Ease.Flash));
        tweener.Append(msgHolder.DOFade(1f, 0.75f));
        
        // Starts after the message fade ends at 0.9 s plus a 0.4 s delay, so it runs over 1.3–1.6
        // s.
        tweener.Append(objCanvasGroup.DOFade(0f, 0.3f).SetDelay(0.4f).OnComplete(onComplete));
        

        tweener.Insert(0f, rightHolder.DOMoveX(0f, 0.15f).SetEase(Ease.Flash));
        tweener.Insert(0.3f, scalingIcon.rectTransform.DOScale(Vector3.one * 5, 0.5f));
        tweener.Insert(0.3f, scalingIcon.DOFade(0f, 0.6f));

        // 12 yoyo loops of 0.025 s give a 0.3 s blink over 0.3–0.6 s. An even count ends back at
        // the starting alpha.
        tweener.Insert(0.3f, msg.DOFade(0f, 0.025f).SetLoops(12, LoopType.Yoyo));
        // The 5 s growth to 1.2x is still running when the sequence is killed at 1.6 s.
        tweener.Insert(0.3f, msg.DOScale(1.2f, 5f));
    }

    void onComplete()
    {
        tweener.Kill();

        gameObject.SetActive(false);


    }

   
}
