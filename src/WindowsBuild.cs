/*
 * Holds auto-tap settings for the inspector; the empty Start reads neither.
 */
using UnityEngine;

public class WindowsBuild : MonoBehaviour
{
	private void Start()
	{
	}

	[SerializeField]
	private bool autoTap;

	[SerializeField]
	private int tapsPerSecond = 5;
}
