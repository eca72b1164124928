using UnityEngine;
using PathologicalGames;
using Sirenix.OdinInspector;

/// <summary>
/// Player shots behave like fleet shots but are spawned as burnt shots with no damage when damage is
/// under 1, unless the auto tapper is active.
/// </summary>
public class PlayerProjectile : BaseProjectile
{
    [TabGroup("Player")] public string EnemyShipLayerName;
    [TabGroup("Player")] public string EnemySwarmLayerName;
    [TabGroup("Player")] public string BossAbilityLayerName;
    [ReadOnly, TabGroup("Player")] private bool IsCrit;

    public void Spawn(double dmg, bool isCrit)
    {
        // Shots under 1 damage without the auto tapper become burnt projectiles with no effect.
        if (dmg < 1.0d && !AutoTapper.isActive)
            dmg = 0.0d;
        IsCrit = isCrit;
        base.Spawn(dmg);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if ((double)Damage != 0.0d)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(EnemyShipLayerName))
            {
                Singleton<EnemyShipManager>.Instance.TakeDamage(Damage, DamageType.Projectile,
                    transform.position + Vector3.up * 0.5f, IsCrit);
                BlastAndDespawn();
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer(EnemySwarmLayerName))
            {
                Singleton<EnemyShipManager>.Instance.TakeDamage(Damage, DamageType.Projectile,
                    transform.position + Vector3.up * 0.5f, IsCrit, other.gameObject.GetComponent<SwarmObject>());
                BlastAndDespawn();
            }
        }
        else
        {
            //Burnt projectile with no effect
            BlastAndDespawn();
        }
    }

    public void OnTriggerStay2D(Collider2D other)
    {
        if ((double)Damage != 0.0d)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(EnemyShipLayerName))
            {
                Singleton<EnemyShipManager>.Instance.TakeDamage(Damage, DamageType.Projectile,
                    transform.position + Vector3.up * 0.5f, IsCrit);
                BlastAndDespawn();
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer(EnemySwarmLayerName))
            {
                Singleton<EnemyShipManager>.Instance.TakeDamage(Damage, DamageType.Projectile,
                    transform.position + Vector3.up * 0.5f, IsCrit, other.gameObject.GetComponent<SwarmObject>());
                BlastAndDespawn();
            }
        }
        else
        {
            //Burnt projectile with no effect
            BlastAndDespawn();
        }
    }
}
