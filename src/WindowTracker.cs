/*
 * Keeps ordered lists of open windows and popups, fed through two static delegates that this
 * component subscribes to in Awake, and turns the Escape key into a back action. The last entry in
 * each list counts as the topmost, and the counters mirror the list sizes after every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowTracker : MonoBehaviour
{
	public int activePopupCount
	{
		get
		{
			return this._activePopupCount;
		}
	}

	public UIPopup getTopMostPopup
	{
		get
		{
			return (this._activePopupCount <= 0) ? null : this.activePopups[this._activePopupCount - 1];
		}
	}

	public int activeWindowCount
	{
		get
		{
			return this._activeWindowCount;
		}
	}

	public UIWindow getTopmostWindow
	{
		get
		{
			return (this._activeWindowCount <= 0) ? null : this.activeWindows[this._activeWindowCount - 1];
		}
	}

	private void Awake()
	{
		// Subscriptions are only ever added here, so each tracker instance stays in the static
		// delegates.
		WindowTracker.OnWindowStateChangeEvent = (WindowTracker.OnWindowStateChange)Delegate.Combine(WindowTracker.OnWindowStateChangeEvent, new WindowTracker.OnWindowStateChange(this.CheckWindows));
		WindowTracker.OnPopupStateChangedEvent = (WindowTracker.OnPopupStateChanged)Delegate.Combine(WindowTracker.OnPopupStateChangedEvent, new WindowTracker.OnPopupStateChanged(this.CheckPopups));
	}

	private void CheckWindows(UIWindow reference, bool newState)
	{
		if (newState)
		{
			// A repeated open report is ignored, so a window appears at most once and keeps its
			// first position.
			if (this.activeWindows.Contains(reference))
			{
				return;
			}
			this.activeWindows.Add(reference);
			// Full-screen windows hide game elements as soon as they are enabled, before their
			// open animation ends.
			if (reference.isFullScreen)
			{
				Singleton<GameManager>.Instance.DisableGameElements();
			}
		}
		else if (this.activeWindows.Contains(reference))
		{
			this.activeWindows.Remove(reference);
		}
		this._activeWindowCount = this.activeWindows.Count;
	}

	private void CheckPopups(UIPopup reference, bool newState)
	{
		if (newState)
		{
			if (this.activePopups.Contains(reference))
			{
				return;
			}
			this.activePopups.Add(reference);
		}
		else if (this.activePopups.Contains(reference))
		{
			this.activePopups.Remove(reference);
		}
		this._activePopupCount = this.activePopups.Count;
	}

	private void Update()
	{
		// Back presses are ignored while the UI state is below Playing.
		if (Singleton<GameManager>.Instance.GameUIState < ActualUIState.Playing)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.TriggerBackPress();
		}
	}

	private void TriggerBackPress()
	{
		// Priority: nothing while an ad tint or pointer overlay is up; then the topmost popup;
		// then the topmost window; then the bottom panel; otherwise the quit prompt. An animating
		// top entry swallows the press.
		if (Singleton<UIManager>.Instance.AdTintPanel.gameObject.activeInHierarchy)
		{
			return;
		}
		if (Singleton<UIManager>.Instance.pointerHandler.isOverlayActive)
		{
			return;
		}
		if (this.activePopups.Count > 0)
		{
			if (this.getTopMostPopup.isAnimating)
			{
				return;
			}
			this.activePopups[this.activePopups.Count - 1].TriggerEvent();
		}
		else if (this.activeWindows.Count > 0)
		{
			if (this.getTopmostWindow.isAnimating)
			{
				return;
			}
			this.activeWindows[this.activeWindows.Count - 1].TriggerEvent();
		}
		else if (BottomPanel.IsOpen)
		{
			Singleton<UIManager>.Instance.bottomPanel.Hide();
		}
		else
		{
			Singleton<PopUpManager>.Instance.ShowQuitPopup();
		}
	}

	public void CloseAllWindows()
	{
		// Hide keeps each window tracked until its close tween deactivates it, so the list does
		// not shrink while this loop runs.
		for (int i = 0; i < this._activeWindowCount; i++)
		{
			this.activeWindows[i].Hide();
		}
	}

	public void CloseAllPopups()
	{
		for (int i = 0; i < this._activePopupCount; i++)
		{
			this.activePopups[i].Hide();
		}
	}

	public void CloseAll()
	{
		this.CloseAllPopups();
		this.CloseAllWindows();
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	public static WindowTracker.OnWindowStateChange OnWindowStateChangeEvent;

	public static WindowTracker.OnPopupStateChanged OnPopupStateChangedEvent;

	private int _activePopupCount;

	private int _activeWindowCount;

	private List<UIWindow> activeWindows = new List<UIWindow>();

	private List<UIPopup> activePopups = new List<UIPopup>();

	public delegate void OnWindowStateChange(UIWindow reference, bool newState);

	public delegate void OnPopupStateChanged(UIPopup reference, bool newState);
}
