using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContextualPanel : MonoBehaviour {
	public Sprite disabledButton;
	public Sprite activeButton;
	public Sprite perkButton;
	public Sprite redButton;
	public Sprite normalBox;
	public Sprite disabledBox;
	public Sprite perkBox;
	public Sprite repairBox;
	public Color disabledColor;
	public Color disabledColor_darker;

	/// <summary>
	/// Static, so every panel shares this flag; it goes false at the start of Hide, after a running
	/// Show has been completed, but true only when Show finishes.
	/// </summary>
	public static bool isOpen = true;

	[SerializeField] private RectTransform selfRect;
	[SerializeField] private GameObject contextualScrollersParent;
	[SerializeField] private float contextualDockClosedPos = 0.5f;
	[SerializeField] private float contextualDockOpenPos = 0.5f;


	public void Hide(float duration) {
		// Completing the running tween first lets its callbacks run before the new move starts.
		selfRect.DOKill(true);
		isOpen = false;
		selfRect.DOAnchorPosY(contextualDockClosedPos, duration).OnComplete(()=> {
			contextualScrollersParent.SetActive(false);
		});
	}

	public void Show(float duration) {
		selfRect.DOKill(true);
		contextualScrollersParent.SetActive(true);
		selfRect.DOAnchorPosY(contextualDockOpenPos, duration).OnComplete(()=> {
			isOpen = true;
		});
	}
}
