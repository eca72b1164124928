/*
 * Forwards particle collisions to the OnRocketExploded delegate, passing the intersection point of
 * the first collision event reported against the object hit; Awake must run first to cache the
 * system and event list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollideListener : MonoBehaviour
{
	private void Awake()
	{
		this.SelfParticleSystem = base.GetComponent<ParticleSystem>();
		this.collisionEvents = new List<ParticleCollisionEvent>();
	}

	private void OnParticleCollision(GameObject other)
	{
		this.SelfParticleSystem.GetCollisionEvents(other, this.collisionEvents);
		this.OnRocketExploded(this.collisionEvents[0].intersection);
	}

	public ParticleCollideListener.ParticleCollided OnRocketExploded;

	public ParticleSystem SelfParticleSystem;

	public List<ParticleCollisionEvent> collisionEvents;

	public delegate void ParticleCollided(Vector3 pos);
}
