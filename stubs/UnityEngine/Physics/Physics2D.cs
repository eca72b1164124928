// Stand-in for UnityEngine's Physics2D: the area query the game calls and the per-frame trigger messages between overlapping colliders.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        internal struct Shape
        {
            public bool circle;
            public Vector2 center, min, max;
            public float radius;
        }

        private readonly struct Pair
        {
            public readonly Collider2D a, b;

            public Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }
        }

        private sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y) =>
                (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));

            public int GetHashCode(Pair p) => RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
        }

        private static HashSet<Pair> touching = new HashSet<Pair>(new PairComparer());
        private static HashSet<Pair> next = new HashSet<Pair>(new PairComparer());
        private static readonly List<Pair> entered = new List<Pair>(), stayed = new List<Pair>(), exited = new List<Pair>();
        private static readonly List<Collider2D> live = new List<Collider2D>();
        private static Shape[] shapes = new Shape[64];

        /// <summary>
        /// This stub works out trigger pairs once per frame at the early-update hook, while Unity
        /// does so in its fixed-timestep physics step.
        /// </summary>
        [ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.EarlyUpdate += Step;
            EngineHooks.Reset += () => touching.Clear();
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask)
        {
            var area = new Shape
            {
                min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y)),
                max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y))
            };
            int count = 0;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (count == results.Length)
                {
                    break;
                }
                if (IsLive(c) && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    c.GetShape(out Shape s);
                    if (Overlap(ref s, ref area))
                    {
                        results[count++] = c;
                    }
                }
            }
            return count;
        }

        private static bool IsLive(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        private static void Step()
        {
            live.Clear();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (IsLive(c))
                {
                    live.Add(c);
                }
            }
            if (shapes.Length < live.Count)
            {
                shapes = new Shape[live.Count * 2];
            }
            for (int i = 0; i < live.Count; i++)
            {
                live[i].GetShape(out shapes[i]);
            }
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    // Any two overlapping live colliders on different objects make a pair in this
                    // stub, so trigger messages are sent without the trigger collider and
                    // Rigidbody2D that Unity requires.
                    if (live[i].gameObject != live[j].gameObject && Overlap(ref shapes[i], ref shapes[j]))
                    {
                        var p = new Pair(live[i], live[j]);
                        next.Add(p);
                        (touching.Contains(p) ? stayed : entered).Add(p);
                    }
                }
            }
            foreach (Pair p in touching)
            {
                if (!next.Contains(p))
                {
                    exited.Add(p);
                }
            }
            (touching, next) = (next, touching);
            next.Clear();
            Send(entered, "OnTriggerEnter2D", true);
            Send(stayed, "OnTriggerStay2D", true);
            Send(exited, "OnTriggerExit2D", false);
        }

        private static void Send(List<Pair> pairs, string message, bool bothLive)
        {
            foreach (Pair p in pairs)
            {
                if (bothLive && !(IsLive(p.a) && IsLive(p.b)))
                {
                    continue;
                }
                if (p.a != null && p.a.gameObject.activeInHierarchy)
                {
                    p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
                }
                if (p.b != null && p.b.gameObject.activeInHierarchy)
                {
                    p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
                }
            }
            pairs.Clear();
        }

        private static bool Overlap(ref Shape x, ref Shape y)
        {
            if (x.min.x > y.max.x || y.min.x > x.max.x || x.min.y > y.max.y || y.min.y > x.max.y)
            {
                return false;
            }
            if (x.circle && y.circle)
            {
                return Near(x.center, y.center, x.radius + y.radius);
            }
            if (x.circle || y.circle)
            {
                ref Shape c = ref (x.circle ? ref x : ref y);
                ref Shape box = ref (x.circle ? ref y : ref x);
                var nearest = new Vector2(Mathf.Clamp(c.center.x, box.min.x, box.max.x), Mathf.Clamp(c.center.y, box.min.y, box.max.y));
                return Near(nearest, c.center, c.radius);
            }
            return true;
        }

        private static bool Near(Vector2 p, Vector2 q, float r)
        {
            float dx = p.x - q.x, dy = p.y - q.y;
            return dx * dx + dy * dy <= r * r;
        }
    }
}
