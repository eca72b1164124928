using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base popup with the window's open and close animations; it reports itself to the tracker's
/// popup list, so the back key reaches the topmost popup first.
/// </summary>
public class UIPopup : MonoBehaviour
{
	public bool isAnimating
	{
		get
		{
			return this._isAnimating;
		}
	}

	protected virtual void OnEnable()
	{
		this.PopupStateChanged(true);
	}

	protected virtual void OnDisable()
	{
		this.PopupStateChanged(false);
	}

	private void PopupStateChanged(bool state)
	{
		if (WindowTracker.OnPopupStateChangedEvent != null)
		{
			WindowTracker.OnPopupStateChangedEvent(this, state);
		}
	}

	/// <summary>
	/// Back-button entry point; popups that cannot close ignore it, which also keeps the back
	/// press from the windows below.
	/// </summary>
	public virtual void TriggerEvent()
	{
		if (this._canClose)
		{
			this.Hide();
		}
	}

	public virtual void Show()
	{
		// Stops a running open or close sequence so the new one starts from the current state.
		if (this._tweener != null && this._tweener.IsPlaying())
		{
			this._tweener.Kill(false);
		}
		base.gameObject.SetActive(true);
		this.AnimateOpen();
	}

	public virtual void Hide()
	{
		if (this._tweener != null && this._tweener.IsPlaying())
		{
			this._tweener.Kill(false);
		}
		this.AnimateClose();
	}

	protected virtual void AnimateOpen()
	{
		this._isAnimating = true;
		this.window.localScale = Vector3.zero;
		this._tweener = DOTween.Sequence();
		this._tweener.Append(this.bg.DOFade(0.75f, 0.15f));
		this._tweener.Append(this.window.DOScale(Vector3.one, 0.25f).OnComplete(new TweenCallback(this.OnOpenComplete)));
	}

	protected virtual void AnimateClose()
	{
		this._isAnimating = true;
		this._tweener = DOTween.Sequence();
		this._tweener.Append(this.window.DOScale(Vector3.zero, 0.15f));
		this._tweener.Append(this.bg.DOFade(0f, 0.1f).OnComplete(new TweenCallback(this.OnCloseComplete)));
	}

	public virtual void OnOpenComplete()
	{
		this._isAnimating = false;
		this._tweener = null;
	}

	public virtual void OnCloseComplete()
	{
		// Deactivation fires OnDisable, which removes the popup from the tracker.
		base.gameObject.SetActive(false);
		this._isAnimating = false;
		this._tweener = null;
	}

	protected Sequence _tweener;

	protected bool _isAnimating;

	[SerializeField]
	protected bool _canClose = true;

	[SerializeField]
	protected Image bg;

	[SerializeField]
	protected RectTransform window;
}
