using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shakes this object in a circle around its resting position for shakeDuration seconds, pausing
/// while a tween moves it or the enemy manager.
/// </summary>
public class Shaker : MonoBehaviour
{
    [SerializeField] private float intensity;
    [SerializeField] private float amplitude;
    [SerializeField] private float shakeDuration;
    private bool isShaking;
    private float shakeTimer;
    private float shakeIntensity;
    private Vector3 tempPos;
    private Vector3 defaultPosition;

    public float doubleIntensity { get { return intensity * 2; } }

    void Update()
    {
        //If the shake hasn't started don't run update function any further
        if (!isShaking) return;

        // Forcing the timer to full ends the shake this frame so it does not fight an active tween
        // over the position.
        if (DOTween.IsTweening(transform) || DOTween.IsTweening(Singleton<EnemyShipManager>.Instance.transform))
        {
            shakeTimer = shakeDuration;
        }

        if (shakeTimer >= shakeDuration)
        {
            // shake time is over. Reset everything
            shakeTimer = 0.0f;
            isShaking = false;
            shakeIntensity = 0f;
            transform.position = defaultPosition;
        }
        else
        {
            //Generate new position based on the input intensity and amplitude, use sin and cosine to smoothen the motion
            tempPos.x = defaultPosition.x + amplitude * Mathf.Cos(shakeIntensity * Time.time);
            tempPos.y = defaultPosition.y + amplitude * Mathf.Sin(shakeIntensity * Time.time);

            transform.position = tempPos;
            // Lowering the intensity slows the circular motion as the shake continues.
            shakeIntensity -= Time.deltaTime;
            shakeTimer += Time.deltaTime;
        }

    }

    /// <summary>
    /// Shake with no input parameters will activate the shake with default values
    /// Shake with new intensity will adjust the shake intensity
    /// </summary>
    /// <param name="newIntensity"></param>
    public void Shake(float newIntensity = 0.0f)
    {
        // Shake requests are ignored while a tween drives this object or the enemy manager.
        if (DOTween.IsTweening(transform)) return;
        if (DOTween.IsTweening(Singleton<EnemyShipManager>.Instance.transform)) return;

        //Set the intensity with new intensity if value is provided else set it with the default value
        if (newIntensity != 0.0f)
        {
            shakeIntensity = newIntensity;
        }
        else
        {
            shakeIntensity = intensity;
        }


        //Set the default position only if shake is false. Else, the shake code will take over and run into the 
        //unfortunate behaviour of over writing the right position
        if (!isShaking)
        {
            defaultPosition = transform.position;
            tempPos = defaultPosition;
        }

        //Set Shaking boolean to true;
        isShaking = true;
        shakeTimer = 0;

    }

    public void StopShake()
    {
        isShaking = false;
    }
}
