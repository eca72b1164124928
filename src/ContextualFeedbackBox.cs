/*
 * A pooled pop-up over a ship icon that announces unlocks, level-ups, perks and promotions with a
 * progress bar. Show picks the title and content section from the ship state. A closed, idle box
 * then moves to the given position and fades and bounces in. OnShowComplete marks it open and
 * schedules Hide after hideDelay. Further Show calls while open restart that delay and give a
 * small bounce. Hide fades out, despawns into the "UIPool" pool, and raises OnHideEvent.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Carries the state, bar progress and text for one Show call; text1 becomes the perk description.
/// </summary>
[SerializeField]
public class ContextualFeedbackBoxData {
	public FleetShipState shipState;
	public float progress;
	public string text1;
	public string text2;
}

public class ContextualFeedbackBox : MonoBehaviour {

	public delegate void OnHide();

	[SerializeField] private RectTransform selfRect;
	[SerializeField] private CanvasGroup canvGrp;
	[SerializeField] private GameObject levelUpState;
	[SerializeField] private GameObject perkState;
	[SerializeField] private Image fill;
	[SerializeField] private Image lateFill;
	[SerializeField] private TextMeshProUGUI title;
	[SerializeField] private TextMeshProUGUI perkNameTxt;
	[SerializeField] private TextMeshProUGUI perkDescTxt;
	[SerializeField] private ParticleSystem effect;
	[SerializeField] private Image gradient;

	private bool _isAnimating;
	private bool _isOpen;

	private static float hideDelay = 2f;
	/// <summary>
	/// Static, so every box shares one saved size; each Awake overwrites it with its own gradient's
	/// size.
	/// </summary>
	private static Vector2 gradientSize;

	public OnHide OnHideEvent;

	private Tween hideCall;

	// Update is called once per frame
	void Update () {
		if(!_isOpen) {
			return;
		}


		if(fill.fillAmount > lateFill.fillAmount) {
			// The step is twice the current gap per second, so the trailing bar slows as it closes
			// in: a gap of 0.5 first moves at 1.0 per second.
			lateFill.fillAmount = Mathf.MoveTowards(lateFill.fillAmount, fill.fillAmount, Time.deltaTime * (fill.fillAmount - lateFill.fillAmount) * 2);
		}
		else if(fill.fillAmount < lateFill.fillAmount) {
			lateFill.fillAmount = fill.fillAmount;
		}
	}

	private void Awake() {
		canvGrp.alpha = 0f;
		effect.gameObject.SetActive(false);
		gradientSize = gradient.rectTransform.sizeDelta;
	}


	public void Show(ContextualFeedbackBoxData data, Vector3 position) {
		switch(data.shipState) {
			case FleetShipState.Locked:
				title.text = "UNLOCKED";
				levelUpState.SetActive(true);
				perkState.SetActive(false);
				break;
			case FleetShipState.Normal:
				title.text = "LEVEL UP!";
				levelUpState.SetActive(true);
				perkState.SetActive(false);
				break;
			case FleetShipState.PerkUpgrade:
				title.text = "UNLOCKED";
				perkDescTxt.text = data.text1;
				perkState.SetActive(true);
				levelUpState.SetActive(false);
				break;
			case FleetShipState.Promotion:
				title.text = "PROMOTED!";
				perkNameTxt.text = string.Empty;
				perkDescTxt.text = data.text1;
				perkState.SetActive(true);
				levelUpState.SetActive(false);
				break;
			// An unlisted state leaves the title and sections as the previous Show set them.
			default:
				break;
		}

		// Only a box that is neither open nor fading in is moved and animated; a Show during the
		// fade-in just updates text and fill.
		if(!_isOpen && !_isAnimating) {
			transform.position = position;
			gradient.rectTransform.sizeDelta = gradientSize;

			canvGrp.DOKill();
			selfRect.DOKill();//kill move

			effect.gameObject.SetActive(true);
			canvGrp.DOFade(1f, 0.5f).OnComplete(OnShowComplete);
			// Rises 0.75 world units from its spawn point with an elastic ease.
			selfRect.DOMoveY(0.75f, 0.4f).SetRelative(true).SetEase(Ease.OutElastic);
			_isAnimating = true;
		}

		if(_isOpen) {
			// The pending hide is dropped so the box stays a full hideDelay after the latest Show.
			if (hideCall != null) {
				hideCall.Kill();
			}

			if(!_isAnimating) {
				// A quick bump: up 0.05 and back down through two yoyo loops.
				selfRect.DOMoveY(0.05f, 0.04f).SetRelative(true).SetEase(Ease.OutElastic).SetLoops(2, LoopType.Yoyo);
			}
			hideCall = DOVirtual.DelayedCall(hideDelay, Hide);
			effect.Play();
		}
		// The fill is set on every call; Update then brings the trailing fill up to it.
		fill.fillAmount = data.progress;
	}

	private void OnShowComplete() {
		_isAnimating = false;
		_isOpen = true;
		effect.Play();
		hideCall = DOVirtual.DelayedCall(hideDelay, Hide);
		// The gradient shrinks to zero once shown; the next closed-state Show restores the saved
		// size.
		gradient.rectTransform.DOSizeDelta(Vector2.zero, 0.15f);
	}

	public void Hide() {
		_isOpen = false;
		effect.gameObject.SetActive(false);
		// The box returns to the pool only after the 0.8 s fade, while OnHideEvent fires right
		// away at the start of it.
		canvGrp.DOFade(0f, 0.8f).OnComplete(() => {
			PoolManager.Pools["UIPool"].Despawn(transform);
		});
		if (OnHideEvent != null) {
			OnHideEvent();
		}
		hideCall = null;
	}
}
