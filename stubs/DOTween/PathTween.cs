// Stand-in for DOTween's path tweens: DOPath/DOLocalPath through waypoints (linear or Catmull-Rom) at even speed, with SetLookAt.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class PathTween : Tweener
    {
        internal Transform transform;
        internal bool local;
        internal Vector3[] waypoints;
        internal PathType type;
        internal bool lookAt;
        internal float lookAhead;
        internal Vector3 lookAxis = Vector3.right;
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> lengths = new List<float>();

        private Vector3 Current => local ? transform.localPosition : transform.position;

        internal override void Startup()
        {
            var c = new List<Vector3> { Current };
            c.AddRange(waypoints);
            points.Add(c[0]);
            lengths.Add(0f);
            int steps = type == PathType.CatmullRom ? 10 : 1;
            for (int i = 0; i < c.Count - 1; i++)
            {
                Vector3 p0 = c[Math.Max(i - 1, 0)], p1 = c[i], p2 = c[i + 1], p3 = c[Math.Min(i + 2, c.Count - 1)];
                for (int s = 1; s <= steps; s++)
                {
                    float u = (float)s / steps;
                    Vector3 p = steps == 1 ? p2 : 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
                    lengths.Add(lengths[lengths.Count - 1] + Vector3.Distance(points[points.Count - 1], p));
                    points.Add(p);
                }
            }
            if (speedBased)
            {
                duration = duration > 0f ? lengths[lengths.Count - 1] / duration : 0f;
            }
        }

        private Vector3 At(float k)
        {
            float d = Math.Clamp(k, 0f, 1f) * lengths[lengths.Count - 1];
            int i = 1;
            while (i < points.Count - 1 && lengths[i] < d)
            {
                i++;
            }
            if (points.Count == 1)
            {
                return points[0];
            }
            float seg = lengths[i] - lengths[i - 1];
            return seg <= 0f ? points[i] : points[i - 1] + (points[i] - points[i - 1]) * ((d - lengths[i - 1]) / seg);
        }

        internal override void Apply(float k)
        {
            Vector3 p = At(k);
            if (local)
            {
                transform.localPosition = p;
            }
            else
            {
                transform.position = p;
            }
            Vector3 dir = At(k + lookAhead) - p;
            if (lookAt && dir.sqrMagnitude > 1e-10f)
            {
                // A flat (x, y) turn so that the chosen axis points along the path.
                float angle = MathF.Atan2(dir.y, dir.x) - MathF.Atan2(lookAxis.y, lookAxis.x);
                transform.rotation = Quaternion.Euler(0f, 0f, angle * Mathf.Rad2Deg);
            }
        }
    }

    public static class PathExtensions
    {
        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored in this stub. Catmull-Rom paths always
        /// get a fixed ten straight pieces per segment, whereas DOTween sets that count from
        /// resolution.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            Make.Add(new PathTween { transform = t, waypoints = path, type = pathType }, t, duration);

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            Make.Add(new PathTween { transform = t, local = true, waypoints = path, type = pathType }, t, duration);

        // The axis named by forwardDirection (in the x-y plane; the right axis when it has none there) faces along the path.
        public static Tweener SetLookAt(this Tweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t is PathTween p)
            {
                // The up argument is never read here, whereas DOTween uses it as the up direction
                // when it turns the target.
                Vector3 f = forwardDirection ?? Vector3.right;
                p.lookAt = true;
                p.lookAhead = Math.Max(lookAhead, 0.0001f);
                p.lookAxis = f.x * f.x + f.y * f.y > 1e-6f ? f : Vector3.right;
            }
            return t;
        }
    }
}
