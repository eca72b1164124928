using DG.Tweening;
using UnityEngine;

/// <summary>
/// Bobs the object up and down around where it stood when floating started.
/// </summary>
public class UIFloat : MonoBehaviour
{
	public void StartFloat()
	{
		// A repeated start keeps the running float rather than rebasing on a raised position.
		if (this._tween != null)
		{
			return;
		}
		this._startY = base.transform.localPosition.y;
		this._tween = base.transform.DOLocalMoveY(this._startY + this.amplitude, this.duration).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
	}

	public void StopFloat()
	{
		if (this._tween == null)
		{
			return;
		}
		this._tween.Kill(false);
		this._tween = null;
		Vector3 position = base.transform.localPosition;
		position.y = this._startY;
		base.transform.localPosition = position;
	}

	[SerializeField]
	private float amplitude = 5f;

	[SerializeField]
	private float duration = 0.6f;

	private float _startY;

	private Tweener _tween;
}
