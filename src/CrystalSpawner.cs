using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Pays crystals the way CoinSpawner pays gold: the hidden balance grows at once, a few crystals
/// fly to the top panel, and the shown balance catches up when the last one lands.
/// </summary>
public class CrystalSpawner : Singleton<CrystalSpawner>
{
    public Transform crystalPrefab;
    public Transform uiEffectTarget;
    public ParticleSystem rewardParticle;
    public float flyDuration = 1f;
    public int MaximumNumberOfCrystals = 5;

    private int crystalsInFlight;

    public void Explode(double crystals, int count = -1)
    {
        ExplodeFromPosition(crystals, Vector3.zero, uiEffectTarget.position, count);
    }

    public void ExplodeFromPosition(double crystals, Vector3 explosionPoint, int count = -1)
    {
        ExplodeFromPosition(crystals, explosionPoint, uiEffectTarget.position, count);
    }

    /// <summary>
    /// A count of -1 means MaximumNumberOfCrystals; fewer fly when the amount is small, and with
    /// none flying the balance shows at once.
    /// </summary>
    public void ExplodeFromPosition(double crystals, Vector3 explosionPoint, Vector3 target, int count = -1)
    {
        if (crystals <= 0) return;

        Currency currency = Singleton<CurrencyManager>.Instance.Crystals;
        currency.Sync();
        currency.IncrementHidden(crystals);

        int maxCrystals = count > -1 ? count : MaximumNumberOfCrystals;
        int flying = crystals > maxCrystals ? maxCrystals : (int)crystals;
        if (flying == 0)
        {
            currency.Sync();
            return;
        }

        for (int i = 0; i < flying; i++)
        {
            Transform crystal = PoolManager.Pools["UIPool"].Spawn(crystalPrefab);
            crystal.position = explosionPoint;
            crystalsInFlight++;
            crystal.DOMove(target, flyDuration).SetDelay(Random.Range(0f, 0.1f)).OnComplete(() => OnCrystalReached(crystal));
        }
    }

    /// <summary>
    /// Adds a burst of particles where the crystals start, as a purchase does.
    /// </summary>
    public void ExplodeWithParticle(double crystals, int count = -1)
    {
        Transform effect = PoolManager.Pools["Particles"].Spawn(rewardParticle.transform);
        effect.position = Vector3.zero;
        PoolManager.Pools["Particles"].Despawn(effect, effect.GetComponent<ParticleSystem>().main.duration);
        Explode(crystals, count);
    }

    private void OnCrystalReached(Transform crystal)
    {
        PoolManager.Pools["UIPool"].Despawn(crystal);
        crystalsInFlight--;
        if (crystalsInFlight == 0)
        {
            Singleton<CurrencyManager>.Instance.Crystals.Sync();
        }
    }
}
