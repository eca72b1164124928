using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

/// <summary>
/// Pooled damage number: pops up at a viewport point, rises and fades, then despawns to "UIPool".
/// </summary>
public class FloatingTextLabel : MonoBehaviour
{
	/// <summary>
	/// A targetScale of 0 keeps the normal size.
	/// </summary>
	public void Play(string text, Vector3 viewportPos, bool isCrit, float targetScale)
	{
		RectTransform rect = base.GetComponent<RectTransform>();
		rect.DOKill(false);
		this.label.DOKill();
		this.label.text = text;
		this.label.color = isCrit ? this.critColor : this.normalColor;
		rect.anchorMin = viewportPos;
		rect.anchorMax = viewportPos;
		rect.anchoredPosition = Vector2.zero;
		rect.localScale = Vector3.zero;
		float scale = (targetScale > 0f) ? targetScale : 1f;
		Sequence sequence = DOTween.Sequence();
		sequence.Append(rect.DOScale(Vector3.one * scale, 0.1f));
		sequence.Insert(0f, rect.DOAnchorPosY(this.rise, this.duration));
		sequence.Insert(this.duration * 0.5f, this.label.DOFade(0f, this.duration * 0.5f));
		sequence.OnComplete(delegate
		{
			PoolManager.Pools["UIPool"].Despawn(this.transform);
		});
	}

	[SerializeField]
	private TextMeshProUGUI label;

	[SerializeField]
	private Color normalColor = Color.white;

	[SerializeField]
	private Color critColor = Color.red;

	[SerializeField]
	private float rise = 80f;

	[SerializeField]
	private float duration = 0.8f;
}
