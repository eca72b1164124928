/*
 * Base for tweened UI windows. Show activates the object and plays a background fade followed by a
 * scale-up; Hide plays the reverse and deactivates the object only when the tween ends, at which
 * point OnDisable reports the close to WindowTracker. The open flag changes as soon as the call is
 * made, while the on-screen and animating flags follow the tween callbacks. Windows can pause the
 * game while open, hide the in-game canvas when full screen, and answer the back button through
 * TriggerEvent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIWindow : MonoBehaviour
{
	public bool isOpen
	{
		get
		{
			return this._isOpen;
		}
	}

	public bool isOnScreen
	{
		get
		{
			return this._isOnScreen;
		}
	}

	public bool isAnimating
	{
		get
		{
			return this._isAnimating;
		}
	}

	public bool isFullScreen
	{
		get
		{
			return this._isFullScreen;
		}
	}

	protected virtual void Awake()
	{
		// A window that cannot be closed hides its close button.
		if (this.closeButton != null)
		{
			this.closeButton.gameObject.SetActive(this._canClose);
		}
	}

	protected virtual void OnEnable()
	{
		this.WindowStateChanged(true);
	}

	protected virtual void OnDisable()
	{
		this.WindowStateChanged(false);
	}

	public virtual void TriggerEvent()
	{
		if (!this._closeOnBackPress)
		{
			Debug.LogWarning("Window cannot be opened using back button");
			return;
		}
		// With a usable close button, the back press is sent to it as a submit, so whatever that
		// button runs also runs here; otherwise the window just hides.
		if (this.closeButton == null || !this.closeButton.interactable)
		{
			this.Hide();
			return;
		}
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute<ISubmitHandler>(this.closeButton.gameObject, pointerEventData, ExecuteEvents.submitHandler);
	}

	protected virtual void WindowStateChanged(bool state)
	{
		// Only closable windows are tracked, so back presses never target a window that cannot
		// close.
		if (this._canClose)
		{
			WindowTracker.OnWindowStateChangeEvent(this, state);
		}
	}

	public virtual void Show()
	{
		// Killing without completing skips the old tween's callbacks, so reopening during a close
		// does not later deactivate the window.
		if (this._tweener != null && this._tweener.IsPlaying())
		{
			this._tweener.Kill(false);
		}
		this._isOpen = true;
		base.gameObject.SetActive(true);
		if (this._pauseOnOpen)
		{
			Singleton<GameManager>.Instance.RequestPause(this);
		}
		this.AnimateOpen();
	}

	public virtual void Hide()
	{
		if (this._tweener != null && this._tweener.IsPlaying())
		{
			this._tweener.Kill(false);
		}
		this._isOpen = false;
		if (this.bodyParticle != null)
		{
			this.bodyParticle.SetActive(false);
		}
		// The game canvas returns as soon as closing starts, not when the close animation ends.
		if (this._isFullScreen && !this._overrideFullscreenBehaviour)
		{
			Singleton<UIManager>.Instance.SetInGameCanvas(true);
			Singleton<GameManager>.Instance.EnableGameElements();
		}
		if (this._pauseOnOpen)
		{
			Singleton<GameManager>.Instance.StopPausing(this);
		}
		this.AnimateClose();
	}

	protected virtual void AnimateOpen()
	{
		this._isAnimating = true;
		// zeroV keeps x at 1 and y at 0, so the window opens and closes by stretching vertically.
		this.window.localScale = UIWindow.zeroV;
		if (this.bodyParticle != null)
		{
			this.bodyParticle.SetActive(false);
		}
		this._tweener = DOTween.Sequence();
		this._tweener.Append(this.bg.DOFade(0.75f, 0.15f));
		// TweenUpdate runs on every frame of the scale step, letting subclasses adjust their
		// content while the window grows.
		this._tweener.Append(this.window.DOScale(UIWindow.oneV, 0.25f).OnUpdate(new TweenCallback(this.TweenUpdate)).OnComplete(new TweenCallback(this.OnOpenComplete)));
	}

	protected virtual void AnimateClose()
	{
		this._isAnimating = true;
		this._tweener = DOTween.Sequence();
		this._tweener.Append(this.window.DOScale(UIWindow.zeroV, 0.15f));
		this._tweener.Append(this.bg.DOFade(0f, 0.1f).OnComplete(new TweenCallback(this.OnCloseComplete)));
	}

	protected virtual void TweenUpdate()
	{
	}

	public virtual void OnOpenComplete()
	{
		this._isOnScreen = true;
		this._isAnimating = false;
		this._tweener = null;
		if (this.bodyParticle != null)
		{
			this.bodyParticle.SetActive(true);
		}
		if (this._isFullScreen && !this._overrideFullscreenBehaviour)
		{
			Singleton<UIManager>.Instance.SetInGameCanvas(false);
			Singleton<GameManager>.Instance.DisableGameElements();
		}
		if (this.OnOpen != null)
		{
			this.OnOpen();
		}
	}

	public virtual void OnCloseComplete()
	{
		// Deactivating fires OnDisable, which reports the closed state to WindowTracker.
		base.gameObject.SetActive(false);
		this._isOnScreen = false;
		this._isAnimating = false;
		this._tweener = null;
		if (this.OnClose != null)
		{
			this.OnClose();
		}
	}

	protected static Vector3 zeroV = new Vector3(1f, 0f, 0f);

	protected static Vector3 oneV = Vector3.one;

	protected Sequence _tweener;

	[SerializeField]
	protected bool _pauseOnOpen = true;

	protected bool _isOpen;

	protected bool _isOnScreen;

	protected bool _isAnimating;

	[SerializeField]
	protected bool _canClose = true;

	[SerializeField]
	protected bool _closeOnBackPress;

	[SerializeField]
	protected Button closeButton;

	[SerializeField]
	protected bool _isFullScreen;

	[SerializeField]
	protected bool _overrideFullscreenBehaviour;

	[SerializeField]
	protected Image bg;

	[SerializeField]
	protected RectTransform window;

	[SerializeField]
	protected GameObject bodyParticle;

	public UIWindow.WindowOpen OnOpen;

	public UIWindow.WindowClose OnClose;

	public delegate void WindowClose();

	public delegate void WindowOpen();
}
