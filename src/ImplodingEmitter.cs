using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pays Data: the amount is credited at once, and the shown balance catches up when the
/// particles have gathered, as CoinSpawner does for gold.
/// </summary>
public class ImplodingEmitter : MonoBehaviour
{
	public void StartCoinsParticle(double amount)
	{
		if (amount <= 0.0)
		{
			return;
		}
		Currency data = Singleton<CurrencyManager>.Instance.Data;
		data.Sync();
		data.IncrementHidden(amount);
		this.particles.Play(true);
		DOVirtual.DelayedCall(this.gatherTime, new TweenCallback(data.Sync), true);
	}

	[SerializeField]
	private ParticleSystem particles;

	[SerializeField]
	private float gatherTime = 1f;
}
