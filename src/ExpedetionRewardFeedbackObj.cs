/*
 * Shows an expedition reward pop-up. ShowFeedback writes the gold and crystal amounts into a
 * rich-text line and resets positions, alphas, colour and scale. It then runs one DOTween sequence
 * of icon slides, a text fade-in, an icon burst and a fade-out. The fade-out's completion kills
 * the sequence and deactivates the object rather than returning it to a pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using PathologicalGames;
using Base;

public class ExpedetionRewardFeedbackObj : MonoBehaviour
{
	public RectTransform leftHolder, rightHolder;
	public Image leftIcon, rightIcon, scalingIcon;
	public TextMeshProUGUI feedbackMsg, additionalInfoMsg;
	public CanvasGroup objCanvasGroup, msgHolder;
	public GameObject InfoHolder;
    public Vector2 defaultLeftPos, defaultRightPos, goldPosition;
            	
	private Sequence tweener;
	
	public bool isPlaying{ get{ return tweener != null && tweener.IsPlaying (); } }
	
	public void ShowFeedback(string gold, string crystals){
        gameObject.SetActive(true);

        feedbackMsg.text = Language.Get("EXPEDETION_YOU_GOT");
        // The amounts are placed as given inside TextMeshPro colour and sprite tags, with gold on
        // the first line and crystals on the second.
        additionalInfoMsg.text = "<b><color=#F0B956FF><sprite=1>" + gold + "</color>\n<color=#62DF26FF><sprite=0>" + crystals + "</color></b>";

        InfoHolder.SetActive(true);

        GetComponent<RectTransform>().anchoredPosition = goldPosition;

        // Reset before building the sequence so that a repeated show starts from the same state.
        this.tweener = DOTween.Sequence();
        this.msgHolder.alpha = 0;
        this.objCanvasGroup.alpha = 1;

        scalingIcon.color = Color.white;
        leftHolder.anchoredPosition = defaultLeftPos;
        rightHolder.anchoredPosition = defaultRightPos;
        scalingIcon.rectTransform.localScale = Vector3.one;

        this.tweener.Append(this.leftHolder.DOMoveX(0, 0.15f).SetEase(Ease.Flash));
        this.tweener.Append(this.msgHolder.DOFade(1, 0.75f));
        // The fade-out waits 2 s and lasts 0.15 s, and no drift tween is added after it.
        this.tweener.Append(this.objCanvasGroup.DOFade(0, .15f).SetDelay(2f).OnComplete(this.onComplete));

        this.tweener.Insert(0, this.rightHolder.DOMoveX(0, 0.15f).SetEase(Ease.Flash));
        this.tweener.Insert(0.3f, this.scalingIcon.rectTransform.DOScale(Vector3.one * 5f, 0.5f));
        this.tweener.Insert(0.3f, this.scalingIcon.DOFade(0, 0.6f));
    }
	
	private void onComplete(){
		this.tweener.Kill ();
        gameObject.SetActive(false);
	}
}
