/*
 * Plays a technology unlock animation as one DOTween sequence. Two icon holders slide to a target
 * y, a copy of the icon grows and fades, the message fades in, and the whole group fades out. The
 * sequence ends in onComplete, which kills it and deactivates the object. isPlaying reports
 * whether that sequence is still running.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechnologyFeedbackObj : MonoBehaviour
{
    public RectTransform topHolder;
    public RectTransform bottomHolder;
    public Image topIcon;
    public Image bottomIcon;
    public Image scalingIcon;
    public TextMeshProUGUI feedbackMsg;
    public CanvasGroup objCanvasGroup;
    public CanvasGroup msgHolder;

    public Vector2 defaultLeftPos;
    public Vector2 defaultRightPos;

    public float HolderTargetY;

    Sequence tweener;

    public bool isPlaying => tweener != null && tweener.IsPlaying();

    public void Show(Sprite icon, string name, Color color)
    {
        gameObject.SetActive(true);

        topIcon.sprite = icon;
        bottomIcon.sprite = icon;
        scalingIcon.sprite = icon;

        feedbackMsg.text = "<size=26><b><color=" + color.ToRGBHex() + ">" + name.ToUpper() + "\n</color></b></size> " + Language.Get("TECH_UNLOCKED");

        tweener = DOTween.Sequence();

        // Every start value is reset here, so each replay begins from the same pose.
        msgHolder.alpha = 0;
        objCanvasGroup.alpha = 1;
        feedbackMsg.alpha = 0;

        scalingIcon.color = Color.white;

        topHolder.anchoredPosition = defaultLeftPos;
        bottomHolder.anchoredPosition = defaultRightPos;
        scalingIcon.rectTransform.localScale = Vector3.one;

        tweener.Append(topHolder.DOAnchorPosY(HolderTargetY, 0.15f).SetEase(Ease.Flash));
        tweener.Append(msgHolder.DOFade(1, 0.75f));
        tweener.Append(objCanvasGroup.DOFade(0, 0.5f).SetDelay(1.0f).OnComplete(onComplete));

        // Insert times are counted from the start of the sequence. The bottom holder moves
        // together with the top one, the icon burst starts at 0.3 s and the text starts at 0.9 s.
        tweener.Insert(0, bottomHolder.DOAnchorPosY(HolderTargetY, 0.15f).SetEase(Ease.Flash));

        tweener.Insert(.9f, feedbackMsg.DOFade(1, 0.2f));

        tweener.Insert(0.3f, scalingIcon.rectTransform.DOScale(Vector3.one * 5, 0.5f));
        tweener.Insert(0.3f, scalingIcon.DOFade(0, 0.6f));
    }



    void onComplete()
    {
        tweener.Kill();
        gameObject.SetActive(false);
    }

}
