// Stand-in for UnityEngine's ParticleSystem: no particles, but play/pause/stop state, duration, emission rate and start colour are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float duration = 5f;
        [SerializeField] private float rateOverTime = 10f;
        public Color startColor = Color.white;
        private bool playing, paused;
        private float playedAt;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            // Resuming from a pause keeps the old start time, so time spent paused counts against
            // the duration, whereas Unity freezes a paused system's time.
            if (!paused)
            {
                playedAt = Time.time;
            }
            playing = true;
            paused = false;
            ForChildren(withChildren, p => p.Play(false));
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            // Stopping makes IsAlive false at once; Unity's Stop by default only ends emission,
            // and the system stays alive until its particles die.
            playing = paused = false;
            ForChildren(withChildren, p => p.Stop(false));
        }

        public void Pause(bool withChildren)
        {
            paused = playing;
            ForChildren(withChildren, p => p.Pause(false));
        }

        public void Clear(bool withChildren)
        {
        }

        // Alive while playing, until its duration has passed (no particle outlives the emission here).
        public bool IsAlive(bool withChildren)
        {
            bool alive = paused || (playing && Time.time - playedAt < duration);
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    alive |= p != this && p.IsAlive(false);
                }
            }
            return alive;
        }

        // No particle collides headless, so no collision events are ever reported.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }

        private void ForChildren(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    if (p != this)
                    {
                        act(p);
                    }
                }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public float duration => system.duration;
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve rateOverTime => new MinMaxCurve { constant = system.rateOverTime };
        }

        public struct MinMaxCurve
        {
            public float constant;
        }

        public struct Particle
        {
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
    }
}
