using UnityEngine;

/// <summary>
/// Clears a pooled trail when it is spawned again, so it does not streak from its last use.
/// </summary>
public class ClearTrail : MonoBehaviour
{
	private void OnEnable()
	{
		base.GetComponent<TrailRenderer>().Clear();
	}
}
