using UnityEngine;

/// <summary>
/// Background object (planet, debris) drifting down through the view and placed back above it
/// at a random x.
/// </summary>
public class ScrollingObject : MonoBehaviour
{
	public void Reposition()
	{
		base.transform.localPosition = new Vector3(Random.Range(this.xRange.x, this.xRange.y), this.startY, base.transform.localPosition.z);
	}

	/// <summary>
	/// Starts at the given speed and eases back to the object's own speed.
	/// </summary>
	public void SetDecrementingSpeed(float from)
	{
		this._speed = from;
	}

	private void Update()
	{
		if (!this.isActive)
		{
			return;
		}
		this._speed = Mathf.MoveTowards(this._speed, this.speed, Singleton<BGManager>.Instance.slowDownSpeed * Time.deltaTime);
		Vector3 position = base.transform.localPosition;
		position.y -= this._speed * Time.deltaTime;
		base.transform.localPosition = position;
		if (position.y < this.endY)
		{
			this.Reposition();
		}
	}

	public bool isActive;

	[SerializeField]
	private float speed = 0.5f;

	[SerializeField]
	private Vector2 xRange = new Vector2(-3f, 3f);

	[SerializeField]
	private float startY = 12f;

	[SerializeField]
	private float endY = -12f;

	private float _speed;
}
