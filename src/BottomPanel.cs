/*
 * Drives the bottom dock. It slides the dock onto and off the screen, and opens and closes it.
 * Opening also zooms the main camera out, hides the contextual panel, and lowers the audio;
 * closing reverses each of these. Awake caches the camera before Init records the dock's start Y
 * and the camera's viewport rect. ToggleDock picks Show or Hide from the static IsOpen flag, which
 * becomes true only when the open tween completes and false when closing completes. Both
 * completions raise OnBottomPanelStateChangedEvent; closing also raises FleetManager's
 * DPSCalculationEvent.
 */
using CodeStage.AntiCheat.Detectors;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BottomPanel : MonoBehaviour {
	public delegate void OnBottomBarToggled(bool isOpening);
	public delegate void OnBottomPanelStateChanged();

	public Sprite disabledTab;
	public Sprite activeTab;
	public Sprite disabledButton;
	public Sprite activeButton;
	public Sprite perkButton;
	public Sprite greenButton;
	public Sprite redButton;
	public Color disabledColor;
	public Color activeColor;
	public Color contextualLevelLock;
	public Color contextualLevelOpen;
	public float panelWidth {
		get { return scrollPanel.panelWidth; }
	}
	/// <summary>
	/// True while any DOTween tween targets this panel's rect; Show checks the same thing.
	/// </summary>
	public bool isTweening {
		get { return DG.Tweening.DOTween.IsTweening(selfRect); }
	}
	public bool isOnScreen {
		get { return _isOnScreen; }
	}

	[SerializeField] private float dockTransitionTime = 0.5f;
	[SerializeField] private RectTransform dockIcon;
	[SerializeField] private float camDefaulttSize = 5f;
	[SerializeField] private float camDefaultY;
	[SerializeField] private float camZoomedOutY;
	[SerializeField] private float camZoomedOutSize = 9f;
	[SerializeField] private ScrollPanelHolder scrollPanel;
	[SerializeField] private int levelsToWaitForUI = 4;
	[SerializeField] private float dockClosedPos = 0.5f;
	[SerializeField] private float dockOpenPos = 0.5f;

	public ContextualPanel contextualPanel;
	public TabMenu tabMenu;

	public static OnBottomPanelStateChanged OnBottomPanelStateChangedEvent;
	public static OnBottomBarToggled OnBottomBarToggledEvent;

	private Rect startRect;
	[SerializeField] private Rect camZoomedRect;
	private Camera cam;
	private RectTransform selfRect;
	private float startY;
	private float dockStartY;

	/// <summary>
	/// Static, so it is shared by every BottomPanel and readable without a reference.
	/// </summary>
	public static bool IsOpen;
	private bool _isOnScreen;
	/// <summary>
	/// Seconds since the last Show or Hide; Update adds each frame's delta.
	/// </summary>
	private float DashboardTimer;

	void Awake() {
		cam = Camera.main;
		// Overwrites any serialized value with the camera's Y at startup, which Hide later
		// restores.
		camDefaultY = cam.transform.position.y;
	}

	public void Init() {
		selfRect = GetComponent<RectTransform>();
		startY = selfRect.anchoredPosition.y;
		tabMenu.Init();
		// Captured at Init so Hide can return the camera to its starting viewport.
		startRect = cam.rect;
		scrollPanel.Hide();
		IsOpen = false;
	}

	void Update() {
		DashboardTimer += Time.deltaTime;
	}

	/// <summary>
	/// Slides the dock to its closed position, on screen but not opened, and shows the contextual
	/// panel.
	/// </summary>
	public void GetIn() {
		selfRect.DOKill();
		contextualPanel.Show(0.25f);
		selfRect.DOAnchorPosY(dockClosedPos, 0.25f).OnComplete(()=>{
			_isOnScreen = true;
			IsOpen = false;
		});
	}

	/// <summary>
	/// Closes the dock first if it is open, then waits one frame before sliding it fully off
	/// screen.
	/// </summary>
	public IEnumerator Remove() {
		selfRect.DOKill();
		if (IsOpen) {
			Hide();
		}
		yield return null;
		// This kill also stops Hide's tween without completing it, so its OnHideComplete never
		// runs; the slide-out calls OnHideComplete itself to hide the scroll panel and raise the
		// events.
		selfRect.DOKill();
		selfRect.DOAnchorPosY(startY, 0.25f).OnComplete(()=>{
			OnHideComplete();
			_isOnScreen = false;
		});
	}

	public void ToggleDock() {
		// During a warp the toggle is ignored entirely, and OnBottomBarToggledEvent is not raised.
		if (Singleton<GameManager>.Instance.WarpDriveObj.isWarping) {
			return;
		}

		if (OnBottomBarToggledEvent != null) {
			// Receives the target state: true when the dock is about to open.
			OnBottomBarToggledEvent(!IsOpen);
		}

		if (IsOpen) {
			Hide();
		}
		else {
			Show();
		}
	}

	public void Show() {
		// A Show issued while the panel is still sliding, such as a second tap mid-transition,
		// does nothing; Hide has no such check.
		if (DOTween.IsTweening(selfRect)) {
			return;
		}
		DashboardTimer = 0f;
		scrollPanel.Show();

		selfRect.DOAnchorPosY(dockOpenPos, dockTransitionTime).OnComplete(OnShowComplete);
		dockIcon.DORotate(new Vector3(0f, 0f, 180f), dockTransitionTime);

		// With the Music tab selected the contextual panel stays shown while the dock opens.
		if(tabMenu.selectedTab != TabType.Music) {
			contextualPanel.Hide(dockTransitionTime);
		}

		// Camera shake is turned off before the camera zooms out to the dock-open framing.
		Singleton<CameraShake>.Instance.DisableShake();
		cam.transform.DOMoveY(camZoomedOutY, dockTransitionTime);
		cam.DORect(camZoomedRect, dockTransitionTime);
		cam.DOOrthoSize(camZoomedOutSize, dockTransitionTime);
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);
		Singleton<AudioManager>.Instance.SetToDockOpenVolume();
	}

	private void OnShowComplete() {
		IsOpen = true;
		if (OnBottomPanelStateChangedEvent != null) {
			OnBottomPanelStateChangedEvent();
		}
	}

	public void Hide() {
		DashboardTimer = 0f;
		selfRect.DOAnchorPosY(dockClosedPos, dockTransitionTime).OnComplete(OnHideComplete);
		contextualPanel.Show(dockTransitionTime);
		dockIcon.DORotate(new Vector3(0f, 0f, 0f), dockTransitionTime);

		// Shake stays off during the move back and is re-enabled only in OnHideComplete, once the
		// dock has closed.
		Singleton<CameraShake>.Instance.SetShakeState(false);
		cam.transform.DOMoveY(camDefaultY, dockTransitionTime);
		cam.DOOrthoSize(camDefaulttSize, dockTransitionTime);
		cam.DORect(startRect, dockTransitionTime);
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_CLOSE);
		Singleton<AudioManager>.Instance.ResetVolume();
	}

	private void OnHideComplete() {
		scrollPanel.Hide();
		IsOpen = false;
		Singleton<CameraShake>.Instance.SetShakeState(true);
		if (OnBottomPanelStateChangedEvent != null) {
			OnBottomPanelStateChangedEvent();
		}

		// DPS listeners are notified each time the dock finishes closing.
		if (Singleton<FleetManager>.Instance.DPSCalculationEvent != null) {
			Singleton<FleetManager>.Instance.DPSCalculationEvent();
		}
	}
}
