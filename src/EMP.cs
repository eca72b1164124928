/*
 * Boss EMP ability that enables a circular collider and grows its radius from startRadius to
 * targetRadius over one second. EndAbility is scheduled to run once the effect particle system's
 * main duration has passed.
 */
using DG.Tweening;
using UnityEngine;

public class EMP : BossAbility
{
    [SerializeField]
    private CircleCollider2D empCollider;

    [SerializeField]
    private float startRadius;

    [SerializeField]
    private float targetRadius;
    private Tween tween;

    protected override void ShowEffect()
    {
        base.ShowEffect();
    }

    protected override void TriggerAction()
    {
        empCollider.enabled = true;
        empCollider.radius = startRadius;

        // The tween handle is kept so EndAbility can stop the radius growth.
        tween = DOTween.To(() => empCollider.radius, x => empCollider.radius = x, targetRadius, 1);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_BOSS_EMP);

        DOVirtual.DelayedCall(effect.main.duration, () => EndAbility());
    }

    public override void EndAbility()
    {
        base.EndAbility();

        empCollider.enabled = false;

        tween.Kill();
    }
}
