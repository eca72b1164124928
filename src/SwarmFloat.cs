/*
 * Makes an object bob around an anchored position, with a cosine on x and a sine on y. StartFloat
 * anchors at the current position, picks target amplitudes and speeds, and zeroes the amplitudes
 * so Update grows them toward the targets. StopFloat and ResumeFloat toggle the motion without
 * moving the anchor.
 */
using UnityEngine;
using DG.Tweening;

public class SwarmFloat : MonoBehaviour
{
	[SerializeField] float amplitudeX;
	[SerializeField] float amplitudeY;

	[SerializeField] float speedX;
	[SerializeField] float speedY;

	Vector3 tempPos;
	Vector3 defaultPosition;

	bool isFloating;

	float default_amplitudeX;
	float default_amplitudeY;

	float target_amplitudeX;
	float target_amplitudeY;

	float default_speedX;
	float default_speedY;

	public float SwarmMultiplier = 5;

	[SerializeField] bool randomize = true;
	float rangeValue = 0.02f;

	private void Awake()
	{
		// Keeps the inspector values as the base for randomizing and for RecalculateAmplitude.
		default_speedX = speedX;
		default_speedY = speedY;

		default_amplitudeX = amplitudeX;
		default_amplitudeY = amplitudeY;
	}

	#region Floating

	public void StartFloat()
	{
		defaultPosition = transform.position;
		tempPos = defaultPosition;
		isFloating = true;

		if (randomize) {
			// Amplitudes vary by ±0.02 and speeds by ±0.25 around the stored defaults.
			target_amplitudeX = Random.Range(default_amplitudeX - rangeValue, default_amplitudeX + rangeValue);
			target_amplitudeY = Random.Range(default_amplitudeY - rangeValue, default_amplitudeY + rangeValue);
		
			speedX = Random.Range(default_speedX - .25f, default_speedX + .25f);
			speedY = Random.Range(default_speedY - .25f, default_speedY + .25f);
		}
		else {
			target_amplitudeX = amplitudeX;
			target_amplitudeY =  amplitudeY;

		}

		// Starting from zero ramps the motion in at 0.25 per second, so a target of 0.1 is reached
		// in 0.4 s.
		amplitudeX = 0;
		amplitudeY = 0;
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
			amplitudeX = Mathf.MoveTowards(amplitudeX, target_amplitudeX, .25f * Time.deltaTime);

		if (amplitudeY != target_amplitudeY)
			amplitudeY = Mathf.MoveTowards(amplitudeY, target_amplitudeY, .25f * Time.deltaTime);

		// Uses Time.time, so StartFloat does not restart the phase; z stays at the anchor's value.
		tempPos.x = defaultPosition.x + amplitudeX * Mathf.Cos(speedX * Time.time);
		tempPos.y = defaultPosition.y + amplitudeY * Mathf.Sin(speedY * Time.time);
		transform.position = tempPos;
	}

	void RecalculateAmplitude()
	{
		// Shrinks the amplitude as more ships are unlocked: 15 ships halve it and 30 bring it to
		// zero. Swarms then scale the result by SwarmMultiplier, five times by default.
		target_amplitudeX = default_amplitudeX * (1 - FleetManager.Instance.unlockedShipsCount / 30f);
		target_amplitudeY = default_amplitudeY * (1 - FleetManager.Instance.unlockedShipsCount / 30f);

		if (EnemyShipManager.Instance.IsSwarm)
        {
			target_amplitudeX = SwarmMultiplier * target_amplitudeX;
			target_amplitudeY = SwarmMultiplier * target_amplitudeY;
		}
	}

	#endregion
}
