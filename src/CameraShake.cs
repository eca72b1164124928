/*
 * Jitters this object's local position around a saved rest point for a timed shake, then snaps
 * back and restores the default strength. Shaking can also be switched off, which resets the
 * position at once.
 */
using UnityEngine;

public class CameraShake : Singleton<CameraShake> 
{
    bool _isActive = true;

    public bool isActive
    {
        get
        {
            return _isActive;
        }
    }
	public float TotalShakeDuration;
	float ShakeDuration;
	public float ShakeAmount = 0.7f;
	float defaultShakeValue;

	void Awake()
	{
		defaultShakeValue = ShakeAmount;
	}

	private Vector3 OriginalPos;

	void OnEnable() {
		OriginalPos = transform.localPosition;
	}

	void Update(){
        if(!_isActive) return;
		if (ShakeDuration > 0){	
			// The local position saved in OnEnable is the rest point the jitter is applied around.
			transform.localPosition = OriginalPos + Random.insideUnitSphere * ShakeAmount;
			ShakeDuration -= Time.deltaTime;
		} 
		else {
			ShakeDuration = 0f;
			transform.localPosition = OriginalPos;
			ShakeAmount = defaultShakeValue;
		}	
	}

	public void ShakeCamera(float newShakeAmt = 0.0f, float shakeDur = 0.0f)
	{
		// A zero for either argument means the default strength or TotalShakeDuration.
		if(newShakeAmt == 0.0f)
			ShakeAmount = defaultShakeValue;
		else
			ShakeAmount = newShakeAmt;

		if(shakeDur == 0.0f)
			ShakeDuration = TotalShakeDuration;
		else
			ShakeDuration = shakeDur;		
	}

    public void DisableShake()
    {
        ShakeDuration = 0;

        transform.localPosition = OriginalPos;

        _isActive = false;
    }

    public void EnableShake()
    {
        _isActive = true;

        // Takes the rest point again from the current position, so later shakes centre there.
        OriginalPos = transform.localPosition;
    }

    /// <summary>
    /// Only flips the flag; unlike DisableShake and EnableShake it neither resets the position nor
    /// takes a new rest point.
    /// </summary>
    public void SetShakeState(bool newState)
    {
        _isActive = newState;
    }
}
