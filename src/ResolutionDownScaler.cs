using System;
using UnityEngine;

/// <summary>
/// Debug aid: renders at the native screen size divided by a factor (1 is full size).
/// </summary>
public class ResolutionDownScaler : MonoBehaviour
{
	private void Awake()
	{
		this._width = Screen.width;
		this._height = Screen.height;
	}

	public void ChangeResolution(int factor)
	{
		factor = Math.Max(1, factor);
		Screen.SetResolution(this._width / factor, this._height / factor, true);
	}

	private int _width;

	private int _height;
}
