/*
 * One pooled swarm enemy. It holds its HP, fires a projectile each time AttackCooldown seconds of
 * unpaused time add up, and moves under DOTween, either along a speed-based path or into a
 * formation slot. Init resets it when it is reused from the pool. StartPath and StartFormation
 * each kill the tweens before them and report completion through OnPathCompleteEvent or
 * OnFormationCompleteEvent. Destroy removes the tweens, unsubscribes, raises the static
 * OnDestroyedEvent, returns the object to the "Swarm" pool and spawns an explosion.
 * DespawnSwarmObject does the same and then raises OnDespawnedEvent.
 */
using DG.Tweening;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using UnityEngine;

public class SwarmObject : MonoBehaviour
{
    public delegate void SwarmState(SwarmObject obj);

    [SerializeField] Transform ProjectilePrefab;
    [SerializeField] Transform ExplosionVFXPrefab;
    [SerializeField] private float AttackCooldown;
    [SerializeField, ReadOnly] private float CurrentAttackCooldown;
    [ReadOnly] public ObscuredDouble CurrentHP;
    [SerializeField] private SwarmFloat Floater;
    [SerializeField] private Collider2D hitArea;
    [SerializeField] private TrailRenderer trail;
    private Tweener PathTween;
    /// <summary>
    /// Holds the move tween first, then the rotation toward the player once the move completes.
    /// </summary>
    private Tweener FormationSequence;
    public static SwarmState OnDestroyedEvent;
    public SwarmState OnDespawnedEvent, OnPathCompleteEvent, OnFormationCompleteEvent;

    private Tween JumpTween;

    public void Init(double hp)
    {
        Floater.StopFloat();
        hitArea.enabled = true;
        trail.enabled = true;
        ResetTweens();
        CurrentHP = hp;
        CurrentAttackCooldown = 0;
        // Parks the unit at (500, 500, 0), the same point SwarmSequence spawns at, until a path or
        // formation places it.
        transform.position = new Vector3(500, 500, 0);
    }

    /// <summary>
    /// Tweens are killed and nulled, so the null checks in Pause and UnPause skip dead tweens.
    /// </summary>
    private void ResetTweens()
    {
        if (PathTween != null)
        {
            PathTween.Kill();
            PathTween = null;
        }
        if (FormationSequence != null)
        {
            FormationSequence.Kill();
            FormationSequence = null;
        }
    }

    void Update()
    {
        if (GameManager.Instance.IsPaused)
        {
            return;
        }
        // Time builds up only on unpaused frames. The reset goes to 0 without carrying over the
        // excess: with AttackCooldown 2, a frame landing at 2.03 drops the 0.03.
        CurrentAttackCooldown += Time.deltaTime;
        if (CurrentAttackCooldown >= AttackCooldown)
        {
            CurrentAttackCooldown = 0;
            FireProjectile();
        }
    }

    public void Pause()
    {
        if (PathTween != null)
        {
            PathTween.Pause();
        }
        if (FormationSequence != null)
        {
            FormationSequence.Pause();
        }
        // Deactivating the GameObject also stops Update, so no shots fire while paused; UnPause
        // turns it back on before resuming the tweens.
        gameObject.SetActive(false);
    }

    public void UnPause()
    {
        gameObject.SetActive(true);

        if (PathTween != null)
        {
            PathTween.Play();
        }
        if (FormationSequence != null)
        {
            FormationSequence.Play();
        }
    }

    private void FireProjectile()
    {
        Transform projectile = PoolManager.Pools["Projectiles_Enemy"].Spawn(ProjectilePrefab);
        Vector3 dir = (GameManager.Instance.PlayerShipObject.transform.position - transform.position).normalized + ((Vector3)Random.insideUnitCircle * .25f);

        projectile.position = transform.position;
        projectile.GetComponent<EnemyProjectile>().Spawn(1);
        HomingMovement mov = projectile.GetComponent<HomingMovement>();
        // The projectile is aimed along transform.right, the facing set by the path look-at or by
        // the formation rotation.
        mov.Init(transform.right);
    }

    public void StartPath(Vector3[] pathArray, float speed, PathType type, PathMode mode, Ease easeType, int resolution, float delay)
    {
        ResetTweens();
        Floater.StopFloat();
        // SetSpeedBased makes speed a rate in units per second, not a duration. SetLookAt turns
        // the unit along the path, and delay staggers units that share one path.
        PathTween = transform
            .DOPath(pathArray, speed, type, mode, resolution)
            .SetDelay(delay)
            .SetLookAt(0.01f)
            .SetEase(easeType)
            .SetSpeedBased()
            .OnComplete(PathComplete);
    }

    public void StartFormation(Vector3 position, float timeToMove, float delay)
    {
        ResetTweens();
        Floater.StopFloat();
        // Also speed-based, so timeToMove acts as a speed. Facing follows the move direction only
        // while the unit is more than 0.5 units from its slot, which avoids turning on a near-zero
        // vector. On arrival, the unit rotates toward the player over 0.25 seconds before
        // FormationComplete runs.
        FormationSequence = transform.DOMove(position, timeToMove)
             .SetDelay(delay)
            .SetSpeedBased()
            .OnUpdate(delegate
            {
                if (Vector3.Distance(transform.position, position) > .5f)
                {
                    transform.right = (position - transform.position).normalized;
                }
            })
             .OnComplete(delegate
             {
                 FormationSequence = DOTween.To(() => transform.right,
                     x => transform.right = x,
                     (GameManager.Instance.PlayerShipObject.transform.position - transform.position).normalized, .25f)
                     .OnComplete(delegate
                     {
                         FormationComplete();
                     });
             });
    }

    private void PathComplete()
    {
        ResetTweens();
        
        if (OnPathCompleteEvent != null)
        {
            OnPathCompleteEvent(this);
        }
    }

    private void FormationComplete()
    {
        ResetTweens();
        // Once in formation, the unit idles with its floater and hides its trail.
        Floater.StartFloat();

        trail.enabled = false;

        if(OnFormationCompleteEvent != null)
        {
            OnFormationCompleteEvent(this);
        }
    }

    public void DespawnSwarmObject()
    {
        Destroy();

        if(OnDespawnedEvent != null)
        {
            OnDespawnedEvent(this);
        }
    }

    public void Destroy()
    {
        ResetTweens();
        hitArea.enabled = false;

        // Unsubscribes from the kill and pause events, so a pooled instance gets none of them
        // while inactive.
        EnemyShipManager.Instance.EnemyKilledEvent -= DespawnSwarmObject;
        GameManager.Instance.GamePauseEvent -= Pause;
        GameManager.Instance.GameUnPauseEvent -= UnPause;

        if (OnDestroyedEvent != null)
        {
            OnDestroyedEvent(this);
        }

        PoolManager.Pools["Swarm"].Despawn(transform);
        // The explosion is spawned at the unit's last position and despawned after 1.25 times the
        // particle duration; for example, 2 seconds gives 2.5.
        if(ExplosionVFXPrefab != null)
        {
            Transform obj = PoolManager.Pools["Swarm"].Spawn(ExplosionVFXPrefab);
            obj.position = transform.position;
            PoolManager.Pools["Swarm"].Despawn(obj.transform, obj.GetComponent<ParticleSystem>().main.duration * 1.25f);
        }

        AudioManager.Instance.PlaySFX(AudioConstants.SFX_SWARM_EXPLOSION);
    }
}
