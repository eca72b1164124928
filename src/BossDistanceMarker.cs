using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A boss mark on the distance meter.
/// </summary>
public class BossDistanceMarker : MonoBehaviour
{
	public Image img;

	public RectTransform selfRect;
}
