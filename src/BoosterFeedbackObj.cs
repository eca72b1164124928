/*
 * Plays a pooled pop-up announcing a booster. ShowFeedback picks a message, plus one sprite for
 * all three icons, from the item type. It then resets every animated property and builds one
 * DOTween sequence that slides two icon holders in, fades the text in, bursts a scaling icon and
 * fades the whole object out. The fade-out's completion kills the sequence and returns the object
 * to the UIPool, and isPlaying lets callers see whether that sequence is still running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using PathologicalGames;
using Base;

public class BoosterFeedbackObj : MonoBehaviour
{
	[SerializeField] private RectTransform leftHolder, rightHolder;
	[SerializeField] private Image leftIcon, rightIcon, scalingIcon;
	[SerializeField] private TextMeshProUGUI feedbackMsg, additionalInfoMsg;
	[SerializeField] private CanvasGroup objCanvasGroup, msgHolder;
	[SerializeField] private GameObject InfoHolder;
	[SerializeField] private Vector2 defaultLeftPos, defaultRightPos, txtPosition;
	[SerializeField] private Sprite damageBoosterImg, dataBoosterImg, goldBoosterImg, noAdsImg;

	private Sequence tweener;

	/// <summary>
	/// False until ShowFeedback has built a sequence.
	/// </summary>
	public bool isPlaying { get { return tweener != null && tweener.IsPlaying(); } }

	public void ShowFeedback(ShopItemType type, string msg = ""){

		gameObject.SetActive (true);

		// A type not listed here leaves the text and sprites from the previous use in place.
		switch (type) {
		case ShopItemType.DamageBoost:
			feedbackMsg.text = Language.Get ("FEEDBACK_DMG_BOOST");
			leftIcon.sprite = damageBoosterImg;
			rightIcon.sprite = damageBoosterImg;
			scalingIcon.sprite = damageBoosterImg;
			break;
		case ShopItemType.GoldBoost:
			feedbackMsg.text = Language.Get ("FEEDBACK_GOLD_BOOST");
			leftIcon.sprite = goldBoosterImg;
			rightIcon.sprite = goldBoosterImg;
			scalingIcon.sprite = goldBoosterImg;
			break;
		case ShopItemType.DataBoost:
			feedbackMsg.text = Language.Get ("FEEDBACK_DATA_BOOST");
			leftIcon.sprite = dataBoosterImg;
			rightIcon.sprite = dataBoosterImg;
			scalingIcon.sprite = dataBoosterImg;
			break;
		case ShopItemType.HyperDrone:
			feedbackMsg.text = Language.Get ("FEEDBACK_DATA_BOOST");
			leftIcon.sprite = noAdsImg;
			rightIcon.sprite = noAdsImg;
			scalingIcon.sprite = noAdsImg;
			break;
		}

		InfoHolder.SetActive (false);

		// Pooled objects are reused, so the position, alphas, colour, holder positions and scale
		// are all reset here; without this, a second show would start from the faded, enlarged end
		// state of the last one.
		GetComponent<RectTransform> ().anchoredPosition = txtPosition;

		this.tweener = DOTween.Sequence ();
		this.msgHolder.alpha = 0;
		this.objCanvasGroup.alpha = 1;

		scalingIcon.color = Color.white;
		leftHolder.anchoredPosition = defaultLeftPos;
		rightHolder.anchoredPosition = defaultRightPos;
		scalingIcon.rectTransform.localScale = Vector3.one;

		// Appended steps run one after another: the left slide (0 to 0.15 s), then the text
		// fade-in (0.15 to 0.9 s), then the whole-object fade, held back by its 1.3 s delay, whose
		// completion despawns the object.
		this.tweener.Append (this.leftHolder.DOMoveX (0, 0.15f).SetEase (Ease.Flash));
		this.tweener.Append (this.msgHolder.DOFade (1, 0.75f));
		this.tweener.Append (this.objCanvasGroup.DOFade (0, .4f).SetDelay (1.3f).OnComplete (this.onComplete));

		// Inserted steps run at fixed times beside the appended chain: the right holder slides in
		// with the left one, and from 0.3 s the scaling icon grows to five times its size while
		// fading out, giving a burst.
		this.tweener.Insert (0, this.rightHolder.DOMoveX (0, 0.15f).SetEase (Ease.Flash));
		this.tweener.Insert (0.3f, this.scalingIcon.rectTransform.DOScale (Vector3.one * 5f, 0.5f));
		this.tweener.Insert (0.3f, this.scalingIcon.DOFade (0, 0.6f));

		// Starts 2.7 s into the timeline and moves the object's world Y toward -50 over 5 s with
		// OutExpo easing.
		this.tweener.Insert (0.25f+2.45f, this.GetComponent<RectTransform> ().DOMoveY (-50, 5f).SetEase (Ease.OutExpo));
	}

	private void onComplete(){
		// Kills the sequence so tweens still inside it stop before the object goes back to the
		// pool.
		this.tweener.Kill ();
		PoolManager.Pools ["UIPool"].Despawn (transform);
	}
}
