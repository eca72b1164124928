/*
 * Boss ability that puts the enemy ship into plasma mode for plasmaDuration real seconds, ignoring
 * time scale; EndAbility also stops plasma mode.
 */
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Cloak : BossAbility
{
    [SerializeField]
    float plasmaDuration = 3f;

    protected override void ShowEffect()
    {
        base.ShowEffect();
    }

    protected override void TriggerAction()
    {
        Singleton<EnemyShipManager>.Instance.EnemyShipObject.StartPlasmaMode();

        DOVirtual.DelayedCall(plasmaDuration, EndAbility, true);
    }

    public override void EndAbility()
    {
        base.EndAbility();

        Singleton<EnemyShipManager>.Instance.EnemyShipObject.StopPlasmaMode();
    }
}
