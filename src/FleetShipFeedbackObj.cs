/*
 * Plays a fleet-join banner. Show sets one sprite on all three icons and writes the name, wrapped
 * in a color tag, above the localized join line. It then builds a Sequence that slides both
 * holders in, fades in the message, moves the two arrows toward each other and fades the whole
 * group out. The final fade calls onComplete, which kills the sequence and deactivates the object
 * instead of despawning it.
 */
using DG.Tweening;
using UnityEngine;
using FenroNia;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;


public class FleetShipFeedbackObj : MonoBehaviour {

    public RectTransform leftHolder;
    public RectTransform rightHolder;

    public Image leftIcon;
    public Image rightIcon;
    public Image scalingIcon;
    public TextMeshProUGUI feedbackMsg;

    public CanvasGroup objCanvasGroup;
    public CanvasGroup msgHolder;

    public RectTransform leftArrow;
    public RectTransform rightArrow;

    public Vector2 defaultLeftPos;
    public Vector2 defaultRightPos;
    public Vector2 defaultLeftArrowPos;
    public Vector2 defaultRightArrowPos;

    /// <summary>
    /// The left arrow moves to this anchored X and the right arrow to its negative, so the two meet
    /// symmetrically.
    /// </summary>
    public float arrowTargetX;

    Sequence tweener;

    public bool isPlaying
    {
        get
        {
            return tweener == null ? false : tweener.IsPlaying();
        }
    }

   
    public void Show(Sprite icon, string name, Color color)
    {
        gameObject.SetActive(true);

        leftIcon.sprite = icon;
        rightIcon.sprite = icon;
        scalingIcon.sprite = icon;

        feedbackMsg.text = "<size=30><color="+color.ToRGBHex()+">"+name+"</color></size>\n"+Language.Get("FLEET_JOIN_MSG");

        tweener = DOTween.Sequence();
        msgHolder.alpha = 0f;
        objCanvasGroup.alpha = 1f;
        // The text starts hidden and fades in over 0.9–1.1 s, while the arrows move.
        feedbackMsg.alpha = 0f;
        scalingIcon.color = Color.white;
        leftHolder.anchoredPosition = defaultLeftPos;
        rightHolder.anchoredPosition = defaultRightPos;

        leftArrow.anchoredPosition = defaultLeftArrowPos;
        rightArrow.anchoredPosition = defaultRightArrowPos;

        scalingIcon.rectTransform.localScale = Vector3.one;

        tweener.Append(leftHolder.DOMoveX(0f, 0.15f).SetEase(Ease.Flash));
        tweener.Append(msgHolder.DOFade(1f, 0.75f));
        // Appended after the message fade, so it runs over 0.9–1.05 s. The right arrow is inserted
        // at the same 0.9 s.
        tweener.Append(leftArrow.DOAnchorPosX(arrowTargetX, 0.15f).SetEase(Ease.Flash));
        // The delay of 1 s after 1.05 s puts the fade-out at 2.05–2.55 s.
        tweener.Append(objCanvasGroup.DOFade(0f, 0.5f).SetDelay(1f).OnComplete(onComplete));

        tweener.Insert(0f, rightHolder.DOMoveX(0f, 0.15f).SetEase(Ease.Flash));
        tweener.Insert(0.9f, rightArrow.DOAnchorPosX(-arrowTargetX, 0.15f).SetEase(Ease.Flash));
        tweener.Insert(0.9f, feedbackMsg.DOFade(1f, 0.2f));
        tweener.Insert(0.3f, scalingIcon.rectTransform.DOScale(Vector3.one * 5, 0.5f));
        tweener.Insert(0.3f, scalingIcon.DOFade(0f, 0.6f));

    }

    void onComplete()
    {

        tweener.Kill();

        gameObject.SetActive(false);
    }
}
