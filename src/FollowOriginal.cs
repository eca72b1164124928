using UnityEngine;

/// <summary>
/// Keeps a copy placed over its original while the original moves.
/// </summary>
public class FollowOriginal : MonoBehaviour
{
	public void Follow(RectTransform original)
	{
		this._original = original;
		this.LateUpdate();
	}

	private void LateUpdate()
	{
		if (this._original != null)
		{
			base.transform.position = this._original.position;
		}
	}

	private RectTransform _original;
}
