/*
 * Shows a pooled message box described by FeedbackBoxData. Show kills any earlier sequence, sets
 * colours and text, and builds a DOTween sequence that pops the box in, fades the message in,
 * optionally starts a looping corner blink and drifts the box upward. At hideDelay the box fades
 * or shrinks, then returns to the FeedbackPool, and Hide cuts this short at any point.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using DG.Tweening;

public class FeedbackBox : MonoBehaviour {

	[SerializeField] private CanvasGroup parentCanvas;
	[SerializeField] private Image bg;
	[SerializeField] private Image[] corners;
	[SerializeField] private Image[] topBar;
	[SerializeField] private CanvasGroup cornerHolder;
	[SerializeField] private TextMeshProUGUI msg;

	private Sequence tween;

	public void Show(FeedbackBoxData data){
		if (tween != null) {
			tween.Kill ();
		}

		parentCanvas.alpha = 1;
		cornerHolder.alpha = 0;

		transform.localScale = Vector3.zero;

		// Starts below centre; the tween inserted at time 0 raises it to Y 0 while it scales in.
		transform.position = new Vector3 (0, -2.5f, 0);

		bg.color = data.bgColor;

		for (int i = 0; i < corners.Length; i++) {
			corners [i].color = data.cornerColor;
		}

		this.msg.text = data.message;

		this.msg.alpha = 0;

		// Needs at least two top bar images: the first takes the background colour and the second
		// the corner colour.
		topBar [0].color = data.bgColor;
		topBar [1].color = data.cornerColor;

		tween = DOTween.Sequence ();

		tween.Append (transform.DOScale (Vector3.one, 0.2f));
		tween.Append (msg.DOFade (1, .15f));
		if (data.hasCorners) {
			// Runs right after the message fade, before the 5 s drift.
			tween.AppendCallback (() => {
				// Loops forever until Despawn kills tweens on cornerHolder.
				cornerHolder.DOFade (1, .25f).SetLoops (-1, LoopType.Yoyo);
			});
		}
		tween.Append (transform.DOMoveY (data.dragY, 5f));
		tween.Insert (0, transform.DOMoveY (0, .25f));

		// With the default of 0.5 s, the canvas fades out from 0.5 s; a hideDelay of 1 or more
		// shrinks the box instead.
		if (data.hideDelay < 1) {
			tween.Insert (data.hideDelay, parentCanvas.DOFade (0, .2f).OnComplete (Despawn));
		} else {
			tween.Insert (data.hideDelay, transform.DOScale (Vector3.zero, .2f).OnComplete (Despawn));
		}
	}

	public void Hide(){
		if (tween != null) {
			tween.Kill ();
		}

		Despawn ();

		cornerHolder.DOKill (false);
	}

	private void Despawn(){
		cornerHolder.DOKill (false);
		PoolManager.Pools ["FeedbackPool"].Despawn (transform);
	}
}

/// <summary>
/// Serializable so it can be set in the Inspector; dragY is the world Y the box drifts to, and
/// hideDelay is the sequence time at which it hides.
/// </summary>
[System.Serializable]
public class FeedbackBoxData{
	public Color bgColor;
	public Color cornerColor;
	public string message;
	public bool hasCorners;
	 
	public int blinks = 2;
	public float hideDelay = .5f;
	public float dragY = 1;
}
