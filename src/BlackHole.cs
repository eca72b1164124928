/*
 * Boss ability that plays its effect, enables its circle collider after 1.5 s and ends after
 * effectDuration seconds. IsActive stays false until the collider is on, so the ability reads as
 * active only while it can act.
 */
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BlackHole : BossAbility
{
    [SerializeField]
    CircleCollider2D blackHoleCollider;
    Tween colliderTween;

    [SerializeField]
    float effectDuration = 7.5f;

    protected override void ShowEffect()
    {
        base.ShowEffect();

        // Clears the flag that UseAbility set, until EnableCollider turns the collider on.
        _isActive = false;
    }

    protected override void TriggerAction()
    {
        // Both delays ignore time scale, so they run in real seconds even while AutoTapper speeds
        // up the game.
        colliderTween = DOVirtual.DelayedCall(1.5f, EnableCollider, true);

        DOVirtual.DelayedCall(effectDuration, EndAbility, true);
    }

    void EnableCollider()
    {
        this.blackHoleCollider.enabled = true;
        _isActive = true;
    }

    public override void EndAbility()
    {
        base.EndAbility();

        // Kills the pending collider call so that an early end cannot re-enable the collider
        // afterwards.
        this.colliderTween.Kill();
        this.blackHoleCollider.enabled = false;

        _isActive = false;
    }
}
