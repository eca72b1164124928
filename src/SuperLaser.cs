/*
 * Plays a beam particle effect and destroys the current enemy ship halfway through its duration.
 * It then stops and hides the effect at 1.25 times that duration.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class SuperLaser : MonoBehaviour
{
	[SerializeField]
	ParticleSystem particleEffect;

	public void Activate () 
	{
        particleEffect.gameObject.SetActive(true);
        particleEffect.Play();

		DOVirtual.DelayedCall(particleEffect.main.duration * 0.5f, TriggerEffect);
        DOVirtual.DelayedCall(particleEffect.main.duration * 1.25f, EndEffect);

        AudioManager.Instance.PlaySFX(AudioConstants.SFX_PAYLOAD_BEAM, 0.9f);
	}

	void TriggerEffect()
	{
        EnemyShipManager.Instance.DestroyCurrentShip(true);
	}

	void EndEffect()
	{
		particleEffect.Stop();
		particleEffect.gameObject.SetActive(false);
	}
}
