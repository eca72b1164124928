using UnityEngine;
using PathologicalGames;
using Sirenix.OdinInspector;

/// <summary>
/// Player shots behave like fleet shots but are not spawned at all when damage is under 1, unless
/// the auto tapper is active.
/// </summary>
public class PlayerProjectile : BaseProjectile
{
    [TabGroup("Player")] public string EnemyShipLayerName;
    [TabGroup("Player")] public string EnemySwarmLayerName;
    [TabGroup("Player")] public string BossAbilityLayerName;
    [ReadOnly, TabGroup("Player")] private bool IsCrit;

    public void Spawn(double dmg, bool isCrit)
    {
        // Returning early leaves the pooled object without subscriptions or a destruction timer.
        if (dmg < 1.0d && !AutoTapper.isActive)
            return;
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
