using UnityEngine;

/// <summary>
/// Background layer of stacked tiles scrolling down (up when reversed) and wrapping around; a
/// decrementing speed eases to its target at BGManager's slow-down rate.
/// </summary>
public class ScrollingLayer : MonoBehaviour
{
	public void SetSpeed(float speed)
	{
		this._speed = speed;
		this._targetSpeed = speed;
	}

	public void SetDecrementingSpeed(float from, float to)
	{
		this._speed = from;
		this._targetSpeed = to;
	}

	/// <summary>
	/// Darkens the tiles that are out of view, so they scroll in black.
	/// </summary>
	public void BlackOutHiddenBGs()
	{
		for (int i = 0; i < this.tiles.Length; i++)
		{
			if (Mathf.Abs(this.tiles[i].transform.localPosition.y) >= this.tileHeight)
			{
				this.tiles[i].color = Color.black;
			}
		}
	}

	public void RemoveBlackOut()
	{
		for (int i = 0; i < this.tiles.Length; i++)
		{
			this.tiles[i].color = Color.white;
		}
	}

	private void Update()
	{
		if (!this.isActive)
		{
			return;
		}
		this._speed = Mathf.MoveTowards(this._speed, this._targetSpeed, Singleton<BGManager>.Instance.slowDownSpeed * Time.deltaTime);
		float step = (this.reverse ? this._speed : -this._speed) * Time.deltaTime;
		float span = this.tileHeight * this.tiles.Length;
		for (int i = 0; i < this.tiles.Length; i++)
		{
			Transform tile = this.tiles[i].transform;
			Vector3 position = tile.localPosition;
			position.y += step;
			if (position.y < -this.tileHeight)
			{
				position.y += span;
			}
			else if (position.y >= span - this.tileHeight)
			{
				position.y -= span;
			}
			tile.localPosition = position;
		}
	}

	public bool isActive;

	public bool reverse;

	[SerializeField]
	private SpriteRenderer[] tiles;

	[SerializeField]
	private float tileHeight = 10f;

	private float _speed;

	private float _targetSpeed;
}
