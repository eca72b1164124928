/*
 * Makes an object drift in a cosine and sine loop around the point where floating started, easing
 * its amplitude in from zero toward a target. Targets come from inspector values, which can be
 * randomly jittered. They are recalculated on every enemy spawn event and, when reducesWithCrowd
 * is set, on each ship unlock. The targets shrink as more ships are unlocked and grow in a swarm.
 */
using System;
using UnityEngine;
using PathologicalGames;

public class SpaceFloat : MonoBehaviour
{
    [SerializeField] private float amplitudeX;
    [SerializeField] private float amplitudeY;
    [SerializeField] private float speedX;
    [SerializeField] private float speedY;

    private Vector3 tempPos;
    private Vector3 defaultPosition;
    private bool isFloating = false;

    private float default_amplitudeX;
    private float default_amplitudeY;

    private float target_amplitudeX;
    private float target_amplitudeY;

    private float default_speedX;
    private float default_speedY;

    [SerializeField] private bool reducesWithCrowd;
    [SerializeField] private bool randomize = true;
    private float rangeValue = 0.02f;
    public float SwarmMultiplier = 5f;

    #region Environment
    /// <summary>
    /// Keeps the inspector values as defaults, since StartFloat overwrites speed and amplitude.
    /// </summary>
    void Awake()
    {
        default_speedX = speedX;
        default_speedY = speedY;
        default_amplitudeX = amplitudeX;
        default_amplitudeY = amplitudeY;

        Singleton<EnemyShipManager>.Instance.EnemySpawnEvent += RecalculateAmplitude;
        if (reducesWithCrowd)
            Singleton<FleetManager>.Instance.OnUnlockShipEvent += RecalculateAmplitude;
    }
    #endregion

    public void StartFloat()
    {
        defaultPosition = transform.position;
        tempPos = defaultPosition;

        isFloating = true;

        if (randomize)
        {
            // Jitter is ±0.02 on amplitude and ±0.25 on speed around the defaults.
            target_amplitudeX = UnityEngine.Random.Range(default_amplitudeX - rangeValue, default_amplitudeX + rangeValue);
            target_amplitudeY = UnityEngine.Random.Range(default_amplitudeY - rangeValue, default_amplitudeY + rangeValue);
            speedX = UnityEngine.Random.Range(default_speedX - 0.25f, default_speedX + 0.25f);
            speedY = UnityEngine.Random.Range(default_speedY - 0.25f, default_speedY + 0.25f);
        }
        else
        {
            target_amplitudeX = amplitudeX;
            target_amplitudeY = amplitudeY;
        }

        // Amplitude restarts at zero and grows 0.25 units per second in Update, so the object does
        // not jump when floating starts.
        amplitudeX = 0;
        amplitudeY = 0;

        if (reducesWithCrowd && Singleton<FleetManager>.Instance.unlockedShipsCount > 0)
            RecalculateAmplitude();
    }

    public void StopFloat()
    {
        isFloating = false;
    }

    public void ResumeFloat()
    {
        isFloating = true;
    }

    void Update()
    {
        if (!isFloating)
            return;

        if (amplitudeX != target_amplitudeX)
            amplitudeX = Mathf.MoveTowards(amplitudeX, target_amplitudeX, 0.25f * Time.deltaTime);

        if (amplitudeY != target_amplitudeY)
            amplitudeY = Mathf.MoveTowards(amplitudeY, target_amplitudeY, 0.25f * Time.deltaTime);

        // Position follows Time.time rather than time spent floating, so after ResumeFloat the
        // object jumps to the current phase.
        tempPos.x = defaultPosition.x + amplitudeX * Mathf.Cos(speedX * Time.time);
        tempPos.y = defaultPosition.y + amplitudeY * Mathf.Sin(speedY * Time.time);
        transform.position = tempPos;
    }

    private void RecalculateAmplitude()
    {
        // Works from the defaults without the random jitter. Example: a default of 0.1 with 6
        // unlocked ships gives 0.1 × (1 - 0.2) = 0.08, which becomes 0.4 in a swarm with a
        // multiplier of 5. The target reaches zero at 30 unlocked ships.
        target_amplitudeX = default_amplitudeX * (1f - (Singleton<FleetManager>.Instance.unlockedShipsCount / 30f));
        target_amplitudeY = default_amplitudeY * (1f - ((Singleton<FleetManager>.Instance.unlockedShipsCount / 30f)));

        if (Singleton<EnemyShipManager>.Instance.IsSwarm)
        {
            target_amplitudeX = SwarmMultiplier * target_amplitudeX;
            target_amplitudeY = SwarmMultiplier * target_amplitudeY;
        }
    }
}
