using UnityEngine;

/// <summary>
/// Turns presses on the screen into tap events. Listeners compare the tap with world positions
/// (QTEs, collectables), so the event carries the world point under the finger, on the z = 0
/// plane. Taps on the UI count too: dialogues and the comic advance on any tap.
/// </summary>
public class InputHandler : Singleton<InputHandler>
{
    public delegate void OnScreenTapped(Vector3 tapPos);
    public delegate void OnAnyTap();

    public OnScreenTapped OnScreenTappedEvent;
    public OnAnyTap OnAnyTapEvent;

    /// <summary>
    /// Debug auto-tapper: taps the centre of the play field AutoTapTimesPerSecond times a second.
    /// </summary>
    public bool AutoTap;
    public int AutoTapTimesPerSecond = 1;

    private float autoTapInterval = 1f;
    private float autoTapTimer;

    /// <summary>
    /// Must run after AutoTapTimesPerSecond changes.
    /// </summary>
    public void CalculateFrameAutoTap()
    {
        autoTapInterval = 1f / Mathf.Max(1, AutoTapTimesPerSecond);
        autoTapTimer = 0f;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 tapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            tapPos.z = 0f;
            Tap(tapPos);
        }

        if (AutoTap)
        {
            autoTapTimer += Time.deltaTime;
            while (autoTapTimer >= autoTapInterval)
            {
                autoTapTimer -= autoTapInterval;
                Tap(Vector3.zero);
            }
        }
    }

    private void Tap(Vector3 tapPos)
    {
        if (OnAnyTapEvent != null)
            OnAnyTapEvent();
        if (OnScreenTappedEvent != null)
            OnScreenTappedEvent(tapPos);
    }
}
