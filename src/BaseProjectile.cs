/*
 * Handles the life of a pooled 2D projectile for the subclasses below. Spawn stores the damage,
 * shrinks the object to half its scale, plays muzzle and trail effects and starts an optional
 * self-destruct timer, and Update then grows it back each frame. Every exit goes through
 * DeactivateAndDespawn, reached from a hit (BlastAndDespawn), the timer, or the UI and
 * boss-failure events subscribed in Spawn. _isSpawned stops a second despawn of the same flight,
 * and Despawn must restore full scale before the next Spawn reads it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class BaseProjectile : MonoBehaviour
{
    public abstract void OnTriggerEnter2D(Collider2D other);

    [TabGroup("Projectile"), SerializeField] private ParticleSystem projectileParticle;

    [TabGroup("Projectile"), SerializeField] private GameObject ImpactVFXPrefab;
    [TabGroup("Projectile"), SerializeField] protected string impactSoundName;
    [TabGroup("Projectile"), SerializeField] private GameObject[] MuzzleVFXPrefabs;
    /// <summary>
    /// Seconds before the projectile removes itself; zero or less starts no timer, so it lives
    /// until a hit or a subscribed event.
    /// </summary>
    [TabGroup("Projectile")] public float DestroyTime;
    [TabGroup("Projectile"), ReadOnly] private float Speed;
    [TabGroup("Projectile")] protected float ShrikDuration = 0.3f;
    [TabGroup("Trail"), SerializeField] private Transform TrailPrefab;
    [TabGroup("Trail"), ReadOnly] private Transform TrailObject;
    [TabGroup("Trail"), SerializeField] private float TrailStartDelay;
    /// <summary>
    /// Seconds the trail stays out of the particle pool after the projectile despawns.
    /// </summary>
    [TabGroup("Trail"), SerializeField] private float TrailDestructionDelay;
    private Tween DestructionTween;
    private Tween TrailTween;

    private bool _isSpawned;
    public bool isSpawned { get { return _isSpawned; } }

    protected ObscuredDouble Damage;
    private GameObject SelectedMuzzleVFXPrefab;
    private Vector3 targetScale;
    private CircleCollider2D selfCollider;

    public virtual void Spawn(double dmg)
    {
        // Despawn removes both subscriptions; while they are in place, pressing the fight button
        // or failing a boss clears this projectile.
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent += DeactivateAndDespawn;
        Singleton<EnemyShipManager>.Instance.FailedToKillBossEvent += DeactivateAndDespawn;
        Damage = dmg;
        _isSpawned = true;
        // Scale is read again on every spawn, so Despawn must put it back; otherwise each reuse
        // would start from half of the last half. With (1,1,1), it starts at (0.5,0.5,0.5), and
        // Update's MoveTowards moves one unit of vector length per second, so it reaches full size
        // in about 0.87 s.
        targetScale = transform.localScale;
        transform.localScale = targetScale * 0.5f;
        if (selfCollider == null)
            selfCollider = GetComponent<CircleCollider2D>();
        selfCollider.enabled = true;
        if (projectileParticle != null)
            projectileParticle.Play();
        if (MuzzleVFXPrefabs.Length > 0)
        {
            // One entry is picked at random, and a null entry gives no muzzle flash. The flash
            // goes back to the pool once its particle system's main duration has passed.
            SelectedMuzzleVFXPrefab = MuzzleVFXPrefabs[Random.Range(0, MuzzleVFXPrefabs.Length)];
            if(SelectedMuzzleVFXPrefab)
            {
                Transform muzzleVFXFX = PoolManager.Pools["Particles"].Spawn(SelectedMuzzleVFXPrefab.transform);
                muzzleVFXFX.position = transform.position;
                muzzleVFXFX.localScale = targetScale;
                PoolManager.Pools["Particles"].Despawn(muzzleVFXFX, muzzleVFXFX.GetComponent<ParticleSystem>().main.duration);
            }
        }
        if (TrailPrefab != null)
        {
            Vector3 position = transform.position;
            Quaternion rotation = transform.rotation;
            // The trail appears after TrailStartDelay, and LateUpdate then moves it onto the
            // projectile. Despawn kills this tween, so no trail is created for a projectile that
            // is already gone.
            TrailTween = DOVirtual.DelayedCall(TrailStartDelay, () =>
            {
                TrailObject = PoolManager.Pools["Particles"].Spawn(TrailPrefab);
                if (TrailObject.GetComponent<ClearTrail>() == null)
                {
                    TrailObject.gameObject.AddComponent<ClearTrail>();
                }
            });
        }
        AutoDestroyAfterSomeTime();
    }

    private void AutoDestroyAfterSomeTime()
    {
        if(DestructionTween != null)
        {
            DestructionTween.Kill();
            DestructionTween = null;
        }
        // With the third argument false, the delay follows Time.timeScale.
        if(DestroyTime > 0.0f)
            DestructionTween = DOVirtual.DelayedCall(DestroyTime, DeactivateAndDespawn, false);
    }

    public virtual void Despawn()
    {
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DeactivateAndDespawn;
        Singleton<EnemyShipManager>.Instance.FailedToKillBossEvent -= DeactivateAndDespawn;
        if (projectileParticle != null)
            projectileParticle.Stop();
        if (TrailTween != null)
        {
            TrailTween.Kill();
            TrailTween = null;
        }
        // The projectile goes back to whichever of the two pools holds it; if neither does, the
        // pools are left alone, but the trail and scale are still reset.
        if(PoolManager.Pools["Projectiles_Enemy"].IsSpawned(transform))
        {
            PoolManager.Pools["Projectiles_Enemy"].Despawn(transform);
        }
        else if (PoolManager.Pools["Projectiles_Player"].IsSpawned(transform))
        {
            PoolManager.Pools["Projectiles_Player"].Despawn(transform);
        }
        if (TrailObject != null)
        {
            PoolManager.Pools["Particles"].Despawn(TrailObject, TrailDestructionDelay);
        }
        TrailObject = null;
        transform.localScale = targetScale;
    }

    public void BlastAndDespawn()
    {
        // The guard stops a second hit in the same step from playing the impact again.
        if (!_isSpawned)
            return;
        PlayImpactEffect();
        DeactivateAndDespawn();
    }

    public void DeactivateAndDespawn()
    {
        // The timer or the events can fire after a hit has already despawned the projectile; the
        // flag turns those calls into no-ops.
        if (!_isSpawned)
            return;
        Deactivate();
        Despawn();
    }

    private void Deactivate()
    {
        // The flag is cleared first so re-entrant calls stop at the guards, and the collider is
        // disabled so no more triggers reach the subclass handlers.
        _isSpawned = false;
        if (selfCollider == null)
            selfCollider = GetComponent<CircleCollider2D>();
        selfCollider.enabled = false;
        if (DestructionTween != null)
        {
            DestructionTween.Kill();
            DestructionTween = null;
        }
    }

    private void PlayImpactEffect()
    {
        if (ImpactVFXPrefab)
        {
            Transform impactFX = PoolManager.Pools["Particles"].Spawn(ImpactVFXPrefab.transform);
            impactFX.transform.position = transform.position;
            PoolManager.Pools["Particles"].Despawn(impactFX, impactFX.GetComponent<ParticleSystem>().main.duration);
        }
        if (impactSoundName != string.Empty)
        {
            Singleton<AudioManager>.Instance.PlaySFX(impactSoundName);
        }
    }

    public virtual void Update()
    {
        if (!_isSpawned)
            return;
        transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Time.deltaTime);
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so the trail copies the projectile's final position
        // and rotation for the frame.
        if(TrailObject != null)
        {
            TrailObject.transform.position = transform.position;
            TrailObject.transform.rotation = transform.rotation;
        }
    }
}
