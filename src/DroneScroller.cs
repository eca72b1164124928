/*
 * Manages drone strips in the ship scroll view. It creates strips at the end of the holder, and on
 * each drone unlock shows or hides itself and rebuilds the layout. It can also tween the scroll
 * content so a chosen strip comes into view.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DroneScroller : MonoBehaviour {
	[SerializeField] private DroneStrip droneStripPrefab;
	[SerializeField] private Transform droneStripHolder;
	[SerializeField] private ScrollRect shipScrollRect;
	[SerializeField] private float stripOffset;

	void Awake() {
		Singleton<FleetManager>.Instance.OnUnlockDroneEvent += RefreshLayout;
	}

	public DroneStrip AddStrip() {
		GameObject temp = Instantiate(droneStripPrefab.gameObject, Vector3.zero, Quaternion.identity, droneStripHolder);
		temp.transform.SetAsLastSibling();
		return temp.GetComponent<DroneStrip>();
	}

	public void RefreshLayout() {
		// Hides itself when the holder has no DroneStrip children, then rebuilds the layout so the
		// scroll content reflects the change.
		gameObject.SetActive(droneStripHolder.GetComponentsInChildren<DroneStrip>().Length > 0);
		LayoutRebuilder.ForceRebuildLayoutImmediate(shipScrollRect.content);
	}

	public void ScrollTo(DroneStrip uiComponent) {
		// Forcing a canvas update first makes the positions below match the latest layout.
		Canvas.ForceUpdateCanvases();
		RectTransform temp = uiComponent.GetComponent<RectTransform>();
		// The vertical gap between the content origin and the strip, both in the scroll rect's
		// local space, is how far the content must move to reach the strip.
		Vector2 dist =
			(Vector2)shipScrollRect.transform.InverseTransformPoint(shipScrollRect.content.position) -
			(Vector2)shipScrollRect.transform.InverseTransformPoint(temp.position);

		// A scroll tween that is still running is finished first, so the new one starts from its
		// end position.
		if (DOTween.IsTweening(shipScrollRect.content)) {
			DOTween.Complete(shipScrollRect.content);
		}

		shipScrollRect.content.DOAnchorPosY(dist.y + stripOffset, 0.15f);
	}
}
