using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the boss attacks that AttackTimeline triggers. While an attack runs it follows the
/// game's pause; stopping it despawns the projectiles it fired.
/// </summary>
public abstract class BaseBossAttack : MonoBehaviour
{
    /// <summary>
    /// Seconds the timeline waits before the next basic attack.
    /// </summary>
    public float AttackDuration;
    public GameObject ProjectilePrefab;
    public Transform[] ProjectileSpawnPoints;
    [SerializeField] protected ParticleSystem preMuzzleEffect;
    [SerializeField] protected float preMuzzleDuration;

    protected List<EnemyProjectile> projectiles = new List<EnemyProjectile>();

    public virtual void TriggerAttack()
    {
        // Removed first so a retrigger does not subscribe twice.
        Singleton<GameManager>.Instance.GamePauseEvent -= OnPause;
        Singleton<GameManager>.Instance.GameUnPauseEvent -= OnUnPause;
        Singleton<GameManager>.Instance.GamePauseEvent += OnPause;
        Singleton<GameManager>.Instance.GameUnPauseEvent += OnUnPause;
    }

    public virtual void StopAttack()
    {
        Singleton<GameManager>.Instance.GamePauseEvent -= OnPause;
        Singleton<GameManager>.Instance.GameUnPauseEvent -= OnUnPause;
        for (int i = 0; i < projectiles.Count; i++)
        {
            projectiles[i].DeactivateAndDespawn();
        }
        projectiles.Clear();
    }

    protected virtual void OnPause()
    {
    }

    protected virtual void OnUnPause()
    {
    }

    /// <summary>
    /// Plays the warning flash at the muzzle for preMuzzleDuration before the shots.
    /// </summary>
    protected void ShowPreMuzzle()
    {
        preMuzzleEffect.gameObject.SetActive(true);
        preMuzzleEffect.Play(true);
        DOVirtual.DelayedCall(preMuzzleDuration, () => preMuzzleEffect.Stop(true));
    }
}
