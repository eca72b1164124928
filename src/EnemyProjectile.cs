/*
 * Enemy shot that reacts only to the player's shield layer. It damages the player ship, shows a
 * shield impact angled by where it struck, then blasts and despawns.
 */
using UnityEngine;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;

public class EnemyProjectile : BaseProjectile
{
    [TabGroup("Enemy")] public string PlayerShieldMaskName;
    private DirectionMovement movement;

    public override void Spawn(double dmg)
    {
        base.Spawn(dmg);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // NameToLayer returns -1 for an unknown name, which no layer has, so an unset name never
        // hits.
        if (other.gameObject.layer == LayerMask.NameToLayer(PlayerShieldMaskName))
        {
            Singleton<GameManager>.Instance.PlayerShipObject.HealthData.TakeDamage(Damage);
            // The unsigned angle is negated for shots right of x = 0 and then halved, so 40° at x
            // = 1.2 gives -20°.
            float imapctRotation = Vector3.Angle(other.transform.up, -transform.up);
            if (transform.position.x > 0)
            {
                imapctRotation *= -1.0f;
            }
            imapctRotation *= 0.5f;
            Singleton<GameManager>.Instance.PlayerShipObject.shield.ShowImpact(other.name, transform.position, imapctRotation);
            if (impactSoundName != string.Empty)
            {
                Singleton<AudioManager>.Instance.PlaySFX(impactSoundName);
            }
            BlastAndDespawn();
        }
    }
}
