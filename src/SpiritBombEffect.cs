/*
 * Drives the spirit bomb's visuals and sounds. A ball appears at its default scale and grows
 * toward a cap with each tap, and each tap plays a sound picked from CurrentEffectTime as a
 * fraction of the effect duration. Ending shrinks the ball, then after a delay starts a white-out
 * fade. That fade's registered events play the blast and trigger the ability's gold payout.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class SpiritBombEffect : MonoBehaviour
{
	[SerializeField]
	ParticleSystem spiritBallEffect;
	[SerializeField]
	ParticleSystem bombBlast;

	[SerializeField]
	float maxScale = 2.3f;
	[SerializeField]
	float scaleAdddedPerTap = 0.005f;

	[SerializeField]
	float scaleUpSpeed = 1f;

	[SerializeField]
	float fadeStartDelay = 1.3f;

	[SerializeField]
	float fadeInDuration = 0.65f;

	[SerializeField]
	float fadeHoldDuration = 0.15f;

	[SerializeField]
	float fadeOutDuration = 0.45f;

	Vector3 defaultScale;
	Vector3 defaultPosition;

	Tween tween;

	Vector3 newScale = Vector3.zero;

	float effectDuration;

	public Vector3 goldBallPosition
	{
		get{ return spiritBallEffect.transform.position; }
	}

	// Use this for initialization
	void Awake () {

		defaultScale = spiritBallEffect.transform.localScale;
        spiritBallEffect.gameObject.SetActive(false);
	}

	void Update()
	{
		// A zero target means no effect is running, so the per-frame growth is skipped.
		if(newScale != Vector3.zero)
		{
			spiritBallEffect.transform.localScale = Vector3.MoveTowards(spiritBallEffect.transform.localScale, newScale, scaleUpSpeed * Time.deltaTime);
		}
	}

	public void StartEffect(float effectDur)
    {
        spiritBallEffect.gameObject.SetActive(true);
		newScale = defaultScale;
        spiritBallEffect.transform.localScale = newScale;
		spiritBallEffect.Play();
		effectDuration = effectDur;
    }

	public void EndEffect()
	{
		spiritBallEffect.transform.DOScale(Vector3.zero, 0.15f).SetEase(Ease.Flash);
		// Cleared so that Update stops overriding the shrink tween.
		newScale = Vector3.zero;
		DOVirtual.DelayedCall(fadeStartDelay, Fade, true);
	}

	public void ChangeEffectState(bool newState)
	{
		if(newState)
		{
			spiritBallEffect.gameObject.SetActive(true);
			spiritBallEffect.Play();
		}
		else
		{
			spiritBallEffect.gameObject.SetActive(false);
			spiritBallEffect.Stop();
		}
	}

	public void PlayerTapped()
	{
		// Each axis grows by scaleAdddedPerTap, never below the default or above maxScale. Update
		// eases toward it at scaleUpSpeed per second.
		newScale.x = Mathf.Clamp(newScale.x + scaleAdddedPerTap, defaultScale.x, maxScale);
		newScale.y = Mathf.Clamp(newScale.y + scaleAdddedPerTap, defaultScale.y, maxScale);
		newScale.z = Mathf.Clamp(newScale.z + scaleAdddedPerTap, defaultScale.z, maxScale);

		// Example: with a 10 s effect, a CurrentEffectTime of 7 gives 0.7 and the first sound, 4
		// gives the second, and 2 gives the third.
		if((float)AbilityManager.Instance.SpiritBombAbility.CurrentEffectTime / effectDuration > 0.6f)
		{
			AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_NOVA_1);
		}
		else if((float)AbilityManager.Instance.SpiritBombAbility.CurrentEffectTime / effectDuration > 0.3f)
		{
			AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_NOVA_2);
		}
		else
		{
			AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_NOVA_3);
		}
	}

	void OnEffectComplete()
    {
        bombBlast.gameObject.SetActive(true);
        bombBlast.Play();

        DOVirtual.DelayedCall(1.0f, HideBlast, true);
        spiritBallEffect.DOKill();
        spiritBallEffect.Stop();
        spiritBallEffect.gameObject.SetActive(false);
        AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_NOVA_EXPLOSION);

    }

    void HideBlast()
    {
        bombBlast.Stop();
        bombBlast.gameObject.SetActive(false);
    }
		
	void Fade()
	{
		// OnEffectComplete and GiveReward are registered as the white-out events before the fade
		// starts, so both run from that fade.
		GameManager.Instance.WarpDriveObj.RegisterWhiteOutEvents(OnEffectComplete, AbilityManager.Instance.SpiritBombAbility.GiveReward);
		GameManager.Instance.WarpDriveObj.StartFade(fadeInDuration, fadeHoldDuration, fadeOutDuration);
	}
}
