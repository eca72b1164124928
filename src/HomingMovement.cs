/*
 * Steers a moving object toward a target. Init sets the starting heading and takes a default
 * target from the player ship. A delayed check then scans a fixed world rectangle for colliders on
 * chosen layers and switches to a random one plus a small random offset. Until a collider is found
 * or MaxTargetCheckingTime passes, the check reschedules itself after TargetCheckDelay. Update
 * blends the heading from the initial direction toward the target and aims transform.up along it.
 */
using DG.Tweening;
using PathologicalGames;
using Sirenix.OdinInspector;
using UnityEngine;

public class HomingMovement : BaseMovement
{
    [SerializeField] private float MaxRotationTime;

    [SerializeField] private float TargetCheckDelay;
    [SerializeField] private float MaxTargetCheckingTime;

    /// <summary>
    /// These are world-space corners of the scanned area; the defaults span x from -2.3 to 2.3 and
    /// y from -5 to 5.
    /// </summary>
    [SerializeField] private Vector2 TopLeft = new Vector2(-2.3f, 5.0f);
    [SerializeField] private Vector2 BottomRight = new Vector2(2.3f, -5.0f);
    [SerializeField] private LayerMask LayersToCheck;
    [ShowInInspector, ReadOnly] private Transform Target;
    [ShowInInspector, ReadOnly] private Vector3 TargetDirection;
    [ShowInInspector, ReadOnly] private float TimeSinceAcquiringTarget;
    /// <summary>
    /// Fixed buffer for the overlap query, so at most ten colliders are reported per scan.
    /// </summary>
    [ReadOnly, SerializeField] private Collider2D[] HitColliders = new Collider2D[10];
    [ReadOnly, SerializeField] private Vector3 InitialRotation;
    [ReadOnly, SerializeField] private Vector2 RandomTarget;
    [ReadOnly, SerializeField] private Vector3 originPosition;
    private SwarmObject linkedSwarmObj;
    private Tween targetCheckTween;

    private void OnSpawned()
    {
        TargetDirection = Vector3.zero;
        TimeSinceAcquiringTarget = 0.0f;
        for (int i = 0; i < HitColliders.Length; i++)
        {
            HitColliders[i] = null;
        }
        InitialRotation = Vector3.zero;
    }

    /// <summary>
    /// Drops both subscriptions and any pending check, and clears Target so Update stops steering
    /// while the object is pooled.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();
        if(linkedSwarmObj != null)
        {
            linkedSwarmObj.OnDespawnedEvent -= SwarmDespawned;
        }
        Singleton<EnemyShipManager>.Instance.EnemyDespawnEvent -= EnemyDespawned;
        if (targetCheckTween != null)
        {
            targetCheckTween.Kill();
        }
        targetCheckTween = null;
        linkedSwarmObj = null;
        Target = null;
    }

    public override void Init(params object[] initParams)
    {
        base.Init(initParams);
        if(initParams.Length > 0)
        {
            // The first init parameter must be a Vector3. It becomes both the starting heading and
            // the start of the turn blend in Update.
            InitialRotation = (Vector3)initParams[0];
        }
        else
        {
            InitialRotation = Vector3.down;
        }
        Direction = InitialRotation;
        originPosition = transform.position;
        linkedSwarmObj = null;
        SetDelaultTarget(true);
    }

    private void SetDelaultTarget(bool resetTargetLater = true)
    {
        Target = Singleton<GameManager>.Instance.PlayerShipObject.GetTarget(originPosition);
        // With true, this delay ignores Time.timeScale.
        if(resetTargetLater)
            targetCheckTween = DOVirtual.DelayedCall(TargetCheckDelay, CheckForTarget, true);
    }

    private void CheckForTarget()
    {
        // timeSinceSpawn comes from the base class. Past the limit, the default target is kept and
        // no more checks are scheduled.
        if(timeSinceSpawn > MaxTargetCheckingTime)
        {
            SetDelaultTarget(false);
            return;
        }
        int count = Physics2D.OverlapAreaNonAlloc(TopLeft, BottomRight, HitColliders, LayersToCheck.value);
        if (count <= 0)
        {
            SetDelaultTarget(true);
            return;
        }
        // The int overload excludes its upper bound, so index runs from 0 to count-1.
        int index = UnityEngine.Random.Range(0, count);
        if (index < 0 || HitColliders[index] == null)
        {
            SetDelaultTarget(true);
            return;
        }
        Target = HitColliders[index].transform;
        // Cast to Vector2, the offset has length at most 1. It is scaled to a quarter of a circle
        // collider's radius, or to 0.25 for other colliders, so a radius of 2 gives up to 0.5
        // units.
        RandomTarget = (Vector2)UnityEngine.Random.onUnitSphere;
        if (HitColliders[index].GetType() == typeof(CircleCollider2D))
        {
            RandomTarget *= ((CircleCollider2D)HitColliders[index]).radius / 4.0f;
        }
        else
        {
            RandomTarget *= 0.25f;
        }
        linkedSwarmObj = Target.GetComponent<SwarmObject>();
        if(linkedSwarmObj != null)
        {
            linkedSwarmObj.OnDespawnedEvent += SwarmDespawned;
        }
        // A successful pick schedules no further check; after this, only these despawn events
        // change the target.
        Singleton<EnemyShipManager>.Instance.EnemyDespawnEvent += EnemyDespawned;
    }

    private void EnemyDespawned()
    {
        ResetTarget();
    }

    private void SwarmDespawned(SwarmObject obj)
    {
        ResetTarget();
    }

    private void ResetTarget()
    {
        if (Target == null)
            return;
        if (linkedSwarmObj != null)
        {
            linkedSwarmObj.OnDespawnedEvent -= SwarmDespawned;
        }
        Singleton<EnemyShipManager>.Instance.EnemyDespawnEvent -= EnemyDespawned;
        // Falls back to the default target without scheduling, then scans once right away; if that
        // scan finds nothing, it schedules the next check itself.
        SetDelaultTarget(false);
        CheckForTarget();
    }

    public override void Update()
    {
        base.Update();
        if (Target == null)
            return;
        TimeSinceAcquiringTarget += Time.deltaTime;
        TargetDirection = ((Target.position + (Vector3)RandomTarget) - transform.position).normalized;
        TargetDirection.z = 0.0f;
        // With MaxRotationTime 0.5, the direction is halfway between InitialRotation and the
        // target direction at 0.25 s, and follows the target directly from 0.5 s on.
        if(TimeSinceAcquiringTarget < MaxRotationTime)
        {
            Direction = Vector3.Lerp(InitialRotation, TargetDirection, TimeSinceAcquiringTarget / MaxRotationTime);
        }
        else
        {
            Direction = TargetDirection;
        }
        transform.up = Direction;
    }
}
