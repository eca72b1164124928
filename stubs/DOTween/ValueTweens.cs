// Stand-in for DOTween's tweeners: a value read at start and moved to its end through a setter, and shakes.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class ValueTween<T> : Tweener
    {
        internal Func<T> get;
        internal Action<T> set;
        internal Func<T, T, float, T> lerp;
        internal Func<T, T, T> add;
        internal Func<T, T, T> fix;
        internal Func<T, T, float> distance;
        internal T start, end;

        internal override void Startup()
        {
            start = get();
            if (relative)
            {
                end = add(start, end);
            }
            if (fix != null)
            {
                end = fix(start, end);
            }
            if (speedBased && distance != null)
            {
                duration = duration > 0f ? distance(start, end) / duration : 0f;
            }
        }

        internal override void Apply(float k) => set(lerp(start, end, k));
    }

    // Random offsets around the start value, shrinking to nothing when fadeOut is set; ends on the start value.
    internal sealed class ShakeTween : Tweener
    {
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal float strength;
        internal bool fadeOut;
        private Vector3 start;

        internal override void Startup() => start = get();

        internal override void Apply(float k)
        {
            if (k >= 1f)
            {
                set(start);
                return;
            }
            float s = strength * (fadeOut ? 1f - k : 1f);
            set(start + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0f));
        }
    }

    internal static class Make
    {
        internal static T Add<T>(T t, object target, float duration) where T : Tween
        {
            t.target = target;
            t.duration = duration;
            return TweenManager.Add(t);
        }

        internal static ValueTween<float> F(object target, Func<float> get, Action<float> set, float end, float duration) =>
            Add(new ValueTween<float> { get = get, set = set, end = end, lerp = (a, b, k) => a + (b - a) * k, add = (a, b) => a + b, distance = (a, b) => Math.Abs(b - a) }, target, duration);

        internal static ValueTween<Vector3> V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Add(new ValueTween<Vector3> { get = get, set = set, end = end, lerp = (a, b, k) => a + (b - a) * k, add = (a, b) => a + b, distance = Vector3.Distance }, target, duration);

        /// <summary>
        /// No distance is given, so SetSpeedBased has no effect on this tween in the stub and the
        /// duration stays in seconds. DOTween reads it as units per second.
        /// </summary>
        internal static ValueTween<Vector2> V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) =>
            Add(new ValueTween<Vector2> { get = get, set = set, end = end, lerp = (a, b, k) => a + (b - a) * k, add = (a, b) => a + b }, target, duration);

        internal static ValueTween<Color> C(object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            Add(new ValueTween<Color> { get = get, set = set, end = end, lerp = (a, b, k) => new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k) }, target, duration);

        internal static ShakeTween Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, float strength, bool fadeOut) =>
            Add(new ShakeTween { get = get, set = set, strength = strength, fadeOut = fadeOut }, target, duration);
    }
}
