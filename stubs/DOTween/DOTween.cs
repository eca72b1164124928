// Stand-in for DOTween's static entry points: DOTween (Sequence, To, Kill/Complete/IsTweening by target) and DOVirtual.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens whose target object is destroyed are always dropped without callbacks here, whatever useSafeMode says.
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Make.F(null, getter, setter, endValue, duration);

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            Make.V3(null, getter, setter, endValue, duration);

        public static int Kill(object target, bool complete = false)
        {
            var found = TweenManager.WithTarget(target);
            foreach (Tween t in found)
            {
                t.Kill(complete);
            }
            return found.Count;
        }

        public static int Complete(object target)
        {
            var found = TweenManager.WithTarget(target);
            found.ForEach(TweenManager.Complete);
            return found.Count;
        }

        public static bool IsTweening(object target) => TweenManager.WithTarget(target).Count > 0;
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            Make.Add(new CallTween { onComplete = callback, unscaled = ignoreTimeScale }, null, delay);

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            Make.F(null, () => from, v => onVirtualUpdate(v), to, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.curve = curve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onPlay = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, s.duration);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.InsertCallback(s.duration, callback);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Add(t, atPosition);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.Add(new CallTween { onComplete = callback }, atPosition);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null)
            {
                return;
            }
            if (complete)
            {
                TweenManager.Complete(t);
            }
            t.active = false;
        }

        public static void Complete(this Tween t) => TweenManager.Complete(t);

        public static bool IsPlaying(this Tween t) => t.active && t.playing;

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }
}
