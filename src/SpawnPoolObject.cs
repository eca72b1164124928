/*
 * Plays a particle effect and then returns its object to the projectile pool.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnPoolObject : MonoBehaviour
{

    [SerializeField] ParticleSystem ps;

    public void Play()
    {
        ps.Play();
        // Waits 1.5 times the main duration, for example 3 seconds for a 2-second effect.
        PoolManager.Pools["Projectiles_Player"].Despawn(transform, ps.main.duration * 1.5f);

    }

}
