using UnityEngine;

/// <summary>
/// Sits at the average of its origin and the topmost left and right fleet ships.
/// </summary>
public class AveragePosition : MonoBehaviour
{
	public void SetTopMostShips(Transform left, Transform right)
	{
		this._left = left;
		this._right = right;
	}

	private void LateUpdate()
	{
		Vector3 sum = this.origin.position;
		int count = 1;
		if (this._left != null)
		{
			sum += this._left.position;
			count++;
		}
		if (this._right != null)
		{
			sum += this._right.position;
			count++;
		}
		base.transform.position = sum / count;
	}

	[SerializeField]
	private Transform origin;

	private Transform _left;

	private Transform _right;
}
