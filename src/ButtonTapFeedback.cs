using DG.Tweening;
using UnityEngine;

/// <summary>
/// Presses the button in and back out when tapped.
/// </summary>
public class ButtonTapFeedback : MonoBehaviour
{
	public void ShowTapEffect()
	{
		base.transform.DOKill();
		base.transform.localScale = Vector3.one;
		base.transform.DOScale(Vector3.one * this.pressedScale, 0.05f).SetLoops(2, LoopType.Yoyo);
	}

	[SerializeField]
	private float pressedScale = 0.9f;
}
