/*
 * Base box for one contextual entry. It forwards action-button presses to a stored callback and
 * toggles its own visibility. It also shows a feedback pop-up over its icon, fetched from the
 * fleet scroller when first needed and released when that pop-up reports being hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ContextualInfoBox : MonoBehaviour {
	public Image bg;
	public Image icon;
	public Image btnTexture;
	public TriggerButton actionButton;
	public TextMeshProUGUI btnTxt;
	public Notif notif;

	private ContextualFeedbackBox feedback;

	private System.Action buttonCallback;

	/// <summary>
	/// Starts true, so SetState(true) on a fresh box changes nothing until a SetState(false) has
	/// run.
	/// </summary>
	protected bool _currentState = true;

	public void SetCallback(System.Action callback) {
		buttonCallback = callback;
	}

	public void ShowFeedback(ContextualFeedbackBoxData data) {

		// No feedback is shown unless the shared contextual panel has finished opening.
		if (!ContextualPanel.isOpen) {
			return;
		}

		// Reuses the box that is already showing, so repeated calls update one pop-up instead of
		// spawning more.
		if (feedback == null) {
			feedback = Singleton<FleetManager>.Instance.scroller.AddFeedbackBox();
			feedback.OnHideEvent += OnFeedbackHidden;
		}
		feedback.Show(data, icon.transform.position);
	}

	public void OnFeedbackHidden() {
		feedback.OnHideEvent -= OnFeedbackHidden;
		feedback = null;
	}

	public virtual void ActionButtonTrigger() {
		if(buttonCallback != null) {
			buttonCallback();
		}
	}

	public virtual void SetState(bool newState) {

		if(_currentState == newState) {
			return;
		}

		gameObject.SetActive(newState);
		_currentState = newState;
	}
}
