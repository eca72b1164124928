/*
 * Runs a boss attack as a set of independent delayed calls, all counted from Fire and all ignoring
 * time scale. The enemy ramps its colour at once; then the effect is shown, the enemy recoils, and
 * the impact shakes the camera, recoils the player and ramps the enemy down. StopAttack kills
 * every pending call, so cancelling midway prevents any later step.
 */
using DG.Tweening;
using UnityEngine;

public class BossAttack : MonoBehaviour
{
    [SerializeField]
    protected ParticleSystem effect;
    [SerializeField]
    protected float effectDelay;
    [SerializeField]
    protected float buildUpDuration;
    [SerializeField]
    protected float impactDelay;
    [SerializeField]
    protected float impactDuration;
    [SerializeField]
    protected float rampDuration;
    [SerializeField]
    protected float recoilDuration;
    [SerializeField]
    protected float returnDuration;
    /// <summary>
    /// Passed to the enemy ship's RampUp as its ramp colour.
    /// </summary>
    [SerializeField]
    protected Vector3 rampColor;

    private Tween effectCall;
    private Tween endAttackCall;
    private Tween impactCall;
    private Tween attackTriggerCall;

    protected bool _isActive;
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    public void Fire()
    {
        _isActive = true;

        // The three delays share a start time. For example, effectDelay 0.5, buildUpDuration 1 and
        // impactDelay 1.2 show the effect at 0.5 s, recoil at 1 s and impact at 1.2 s.
        effectCall = DOVirtual.DelayedCall(effectDelay , ShowEffect , true);
        attackTriggerCall = DOVirtual.DelayedCall(buildUpDuration,BeginAttack,true);
        impactCall = DOVirtual.DelayedCall(impactDelay, AttackImpactTrigger, true);

        AttackAnticipation();
    }

    protected virtual void ShowEffect()
    {
        this.effect.gameObject.SetActive(true);
        this.effect.Play(true);

        // The end is scheduled only once the effect is shown, so the attack lasts about
        // effectDelay plus the particle system's main duration.
        endAttackCall = DOVirtual.DelayedCall(effect.main.duration, EndAttack, true);
    }

    protected virtual void AttackAnticipation()
    {
        Singleton<EnemyShipManager>.Instance.EnemyShipObject.RampUp(rampColor , rampDuration);
    }

    protected virtual void BeginAttack()
    {
        Singleton<EnemyShipManager>.Instance.EnemyShipObject.Recoil(recoilDuration, impactDuration, returnDuration);
    }

    protected virtual void AttackImpactTrigger()
    {
        Singleton<CameraShake>.Instance.ShakeCamera(0.4f , 0.3f);
        Singleton<GameManager>.Instance.PlayerShipObject.Recoil(impactDuration);

        Singleton<EnemyShipManager>.Instance.EnemyShipObject.RampDown(0.1f);
    }

    public virtual void EndAttack()
    {
        StopAttack();
    }

    public virtual void StopAttack()
    {
        _isActive = false;

        this.effect.Stop(true);
        this.effect.Clear(true);
        this.effect.gameObject.SetActive(false);

        // Each call is killed only if it is still running, which skips calls that were never
        // created or have already fired.
        if (effectCall != null && effectCall.IsPlaying())
            effectCall.Kill();

        if (attackTriggerCall != null && attackTriggerCall.IsPlaying())
            attackTriggerCall.Kill();

        if (impactCall != null && impactCall.IsPlaying())
            impactCall.Kill();

        if (endAttackCall != null && endAttackCall.IsPlaying())
            endAttackCall.Kill();
    }
}
