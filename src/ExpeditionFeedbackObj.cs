/*
 * Plays a short expedition notification header. Show sets the upper-cased localized heading,
 * recentres the object and resets the icons and message alpha. It then builds a DOTween sequence
 * of icon slides, a text fade-in, an icon burst and a fade-out, whose completion kills the
 * sequence and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using PathologicalGames;
using Base;

public class ExpeditionFeedbackObj : MonoBehaviour
{
	public RectTransform leftHolder, rightHolder;
	public Image leftIcon, rightIcon, scalingIcon;
	public TextMeshProUGUI feedbackMsg;
	public CanvasGroup objCanvasGroup, msgHolder;
	public Vector2 defaultLeftPos, defaultRightPos;
            	
	private Sequence tweener;
	
	public bool isPlaying{ get{ return tweener != null && tweener.IsPlaying (); } }
	
	public void Show(){
        gameObject.SetActive(true);

        feedbackMsg.text = Language.Get("EXPEDITIONS_NOTIF_HEADER").ToUpper();

        this.tweener = DOTween.Sequence();

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        this.msgHolder.alpha = 0;
        this.objCanvasGroup.alpha = 1;

        scalingIcon.color = Color.white;
        leftHolder.anchoredPosition = defaultLeftPos;
        rightHolder.anchoredPosition = defaultRightPos;
        scalingIcon.rectTransform.localScale = Vector3.one;

        this.tweener.Append(this.leftHolder.DOMoveX(0, 0.15f).SetEase(Ease.Flash));
        this.tweener.Append(this.msgHolder.DOFade(1, 0.75f));
        // Its completion kills the whole sequence, so this fade also decides when the drift
        // inserted below stops.
        this.tweener.Append(this.objCanvasGroup.DOFade(0, .2f).SetDelay(.75f).OnComplete(this.onComplete));

        this.tweener.Insert(0, this.rightHolder.DOMoveX(0, 0.15f).SetEase(Ease.Flash));
        this.tweener.Insert(0.3f, this.scalingIcon.rectTransform.DOScale(Vector3.one * 5f, 0.5f));
        this.tweener.Insert(0.3f, this.scalingIcon.DOFade(0, 0.6f));

        // The 50 s move toward an anchored Y of 100 is cut off when onComplete kills the sequence,
        // so only its fast OutExpo start is seen.
        this.tweener.Insert(0.25f, this.GetComponent<RectTransform>().DOAnchorPosY(100, 50f).SetEase(Ease.OutExpo));
    }
	
	private void onComplete(){
		this.tweener.Kill ();
        gameObject.SetActive(false);
    }
}
