/*
 * Fleet ship shot. With non-zero damage, it damages an enemy ship or swarm object it touches, then
 * blasts and despawns. With zero damage, it blasts on its first contact with anything. The enter
 * and stay handlers run the same checks, and BlastAndDespawn's guard and disabled collider end it
 * after the first hit.
 */
using UnityEngine;
using PathologicalGames;
using Sirenix.OdinInspector;

public class FleetProjectile : BaseProjectile
{
    [TabGroup("Fleet")] public string EnemyShipLayerName;
    [TabGroup("Fleet")] public string EnemySwarmLayerName;
    [TabGroup("Fleet")] public string BossAbilityLayerName;
    [ReadOnly, TabGroup("Fleet")] private bool IsCrit;

    public void Spawn(double dmg, bool isCrit)
    {
        // The flag is set before base.Spawn, so it is in place before the collider is enabled.
        IsCrit = isCrit;
        base.Spawn(dmg);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if ((double)Damage != 0.0d)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(EnemyShipLayerName))
            {
                // The hit is reported half a unit above the projectile. The swarm branch also
                // passes the SwarmObject it found on the collider, which can be null.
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

    /// <summary>
    /// Applies the same rules as OnTriggerEnter2D on each physics step the overlap lasts.
    /// </summary>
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
