/*
 * Passes activation, hit and critical-state calls to a single player Shield and owns the static
 * isCritical flag that Shield reads. The flag is therefore set before Shield.SetCritical runs.
 */
using UnityEngine;
using DG.Tweening;

public class ShieldController : MonoBehaviour
{
	public Shield playerShield;
	public ParticleSystem[] impactEffects;
	public static bool isCritical = false;
	public AveragePosition shieldPositionMapper;

	public void Deactivate()
	{
		isCritical = false;
		playerShield.DeActivate();
	}

	public void Activate()
	{
		isCritical = false;
		playerShield.Activate();
	}

	public void ShowImpact(string impactObject, Vector3 impactPosition, float impactAngle)
	{
		// Picks a random impact effect for each hit; impactEffects needs at least one entry.
		playerShield.ShowShieldDamage(impactPosition, impactAngle, impactEffects[Random.Range(0, impactEffects.Length)]);
	}

	public void SetCritical(bool val)
	{
		// The critical sound stops only when the state goes from true to false; setting true again
		// replays the sound and feedback.
		if (isCritical && !val)
		{
			Singleton<AudioManager>.Instance.StopClip(AudioConstants.SFX_SHIELD_CRITICAL);
		}

		isCritical = val;
		playerShield.SetCritical();

		if (isCritical)
		{
            Singleton<UIManager>.Instance.feedbackHandler.ShowShieldFeedback(FeedbackBoxType.ShieldCritical);
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_SHIELD_CRITICAL);
		}
	}

	public Shield[] GetColliders()
	{
		return new Shield[] { playerShield };
	}
}
