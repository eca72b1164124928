using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports every collision point of the attached particle system to a listener, tagged with index.
/// </summary>
public class ParticleProjectile : MonoBehaviour
{
    public delegate void OnCollision(Vector3 position, int index);

    private ParticleSystem ps;
    public OnCollision onCollisionEvent;
    public int index = -1; //Index of the creation subcomponent
    [SerializeField] private bool doesPlayerDamage = true;
    private List<ParticleSystem.Particle> enter = new List<ParticleSystem.Particle>();
    public List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();

    private void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Stop()
    {
        if (ps != null)
            ps.Stop(true);
    }

    public void Pause()
    {
        if (ps != null)
            ps.Pause(true);
    }

    public void UnPause()
    {
        if (ps != null)
            ps.Play(true);
    }

    private void OnParticleCollision(GameObject other)
    {
        // A single particle contact can produce several events, and each one is reported on its
        // own.
        int count = ps.GetCollisionEvents(other, collisionEvents);
        
        // Cycle through all of the same object that have hit it
        for (int i = 0; i < count; i++)
        {
            if (doesPlayerDamage && onCollisionEvent != null)
            {
                // If we have an event listener, send the position and index back
                onCollisionEvent(collisionEvents[i].intersection, index);
            }
        }
    }
}
