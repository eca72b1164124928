/*
 * Base for boss abilities. UseAbility marks the ability active, plays its particle effect through
 * ShowEffect, then calls TriggerAction so a subclass can schedule its work. EndAbility clears the
 * flag and stops, clears and hides the effect.
 */
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossAbility : MonoBehaviour
{
    [SerializeField]
    protected ParticleSystem effect;
    [SerializeField]
    BossAbilityType _abilityType;
    public BossAbilityType AbilityType
    {
        get
        {
            return _abilityType;
        }
    }

    protected bool _isActive;
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }


    public void UseAbility()
    {
        this._isActive = true;

        ShowEffect();
        TriggerAction();
    }

    protected virtual void ShowEffect()
    {
        this.effect.gameObject.SetActive(true);
        this.effect.Play(true);
    }

    protected virtual void TriggerAction()
    {

    }

    public virtual void EndAbility()
    {
        this._isActive = false;

        // Stops and clears the particles, including children, before hiding the object, so nothing
        // remains when it is next shown.
        this.effect.Stop(true);
        this.effect.Clear(true);
        this.effect.gameObject.SetActive(false);
    }
}
