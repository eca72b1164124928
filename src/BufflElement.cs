/*
 * A single buff notification row that slides in, shows an optional icon and progress bar, and
 * hides itself three seconds after its last Show or UpdateMessage. Hide notifies OnDespawnEvent at
 * once, then fades the row out and returns it to the BuffElements pool.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;
using DG.Tweening;

public class BufflElement : MonoBehaviour {

	public delegate void OnDespawn(BufflElement element);

	[SerializeField] private RectTransform holder;

	[SerializeField] private Image icon;
	[SerializeField] private TextMeshProUGUI title;
	[SerializeField] private TextMeshProUGUI message;
	[SerializeField] private GameObject progressHolder;
	[SerializeField] private Image progress;
	[SerializeField] private CanvasGroup canvasGrp;

	private float hideTimer;
	private bool _isShowing;
	private static float hideTime = 3f;
	private RectTransform _rTransform;

	public OnDespawn OnDespawnEvent;

	public RectTransform rTransform{
		get{
			if (_rTransform == null) {
				_rTransform = GetComponent<RectTransform>();
			}

			return _rTransform;
		}
	}

	/// <summary>
	/// Despite the name, this is the time elapsed since the last Show or UpdateMessage, counting up
	/// toward hideTime.
	/// </summary>
	public float remainingTime{
		get{
			return hideTimer;
		}
	}

	void Update(){
		if (_isShowing) {
			// Counting only begins once the fade-in has finished, so the three seconds start 0.1 s
			// after Show.
			hideTimer += Time.deltaTime;

			if (hideTimer >= hideTime) {
				Hide ();
			}
		}
	}
	
	public void Show(Sprite img, string title, string msg, float fillAmt = -1){
		canvasGrp.alpha = 0;

		transform.localScale = Vector3.one;

		// A negative fillAmt means no progress bar: the row is 75 high, or 95 when the bar is
		// shown.
		rTransform.sizeDelta = new Vector2 (375, fillAmt < 0 ? 75 : 95);

		holder.anchoredPosition = new Vector2 (600, holder.anchoredPosition.y);

		progressHolder.SetActive (fillAmt >= 0);
		icon.gameObject.SetActive (img != null);
		icon.sprite = img;
		this.title.text = title;
		message.text = msg;
		_isShowing = false;
		hideTimer = 0f;

		// The default of -1 clamps to 0, leaving an empty bar, which is hidden anyway.
		progress.fillAmount = Mathf.Clamp01 (fillAmt);

		canvasGrp.DOFade (1, .1f).OnComplete (() => {
			_isShowing = true;
		});
		holder.DOAnchorPosX (0, .2f).SetEase (Ease.OutElastic);
	}

	public void UpdateMessage(string title, string msg, float fillAmt = -1){
		this.title.text = title;
		message.text = msg;
		hideTimer = 0f;

		// Completes any running slide before shaking, so the shake starts from the final position.
		holder.DOKill (true);
		holder.DOShakePosition (.1f, 15, 100, 0);

		progress.fillAmount = Mathf.Clamp01 (fillAmt);
	}

	public void Hide(){
		_isShowing = false;
		// Moving the row under the feedback handler takes it out of this panel's children before
		// the fade, which changes the child count BuffPanel uses to place siblings.
		transform.SetParent (Singleton<UIManager>.Instance.feedbackHandler.transform);

		if (OnDespawnEvent != null) {
			OnDespawnEvent (this);
		}

		// Killing without completing drops a pending fade-in callback, which would otherwise set
		// _isShowing back to true.
		this.canvasGrp.DOKill (false);

		canvasGrp.DOFade (0, .25f).OnComplete (Despawn);
	}

	private void Despawn(){
		PoolManager.Pools ["BuffElements"].Despawn (transform);
	}

}
