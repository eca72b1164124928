// Stand-in for DOTween's update loop: advances every live tween once a frame, after LateUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> live = new List<Tween>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.LateTick += Update;
            EngineHooks.Reset += Clear;
        }

        // A tween made during a frame starts moving on the next one.
        internal static T Add<T>(T t) where T : Tween
        {
            t.frame = Time.frameCount;
            live.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => live.Remove(t);

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Root tweens (not inside a sequence) with this target, still alive.
        internal static List<Tween> WithTarget(object target)
        {
            return live.FindAll(t => t.active && t.parent == null && ReferenceEquals(t.target, target));
        }

        /// <summary>
        /// DOTween's default update type moves tweens during Update, so values are set before
        /// LateUpdate code reads them. Here they are set after it.
        /// </summary>
        private static void Update()
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.frame != Time.frameCount)
                {
                    Step(t);
                }
            }
            live.RemoveAll(t => !t.active || t.parent != null);
        }

        private static void Step(Tween t)
        {
            if (!t.active || !t.playing || t.parent != null)
            {
                return;
            }
            if (t.TargetLost())
            {
                t.active = false;
                return;
            }
            double dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            try
            {
                if (t.elapsedDelay < t.delay - Tween.Eps)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay - Tween.Eps)
                    {
                        return;
                    }
                    dt = Math.Max(0, t.elapsedDelay - t.delay);
                }
                if (!t.playFired)
                {
                    t.playFired = true;
                    Fire(t.onPlay);
                }
                if (t.Goto(t.position + dt))
                {
                    t.active = false;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                t.active = false;
            }
        }

        internal static void Complete(Tween t)
        {
            if (!t.active || t.parent != null || t.loops < 0)
            {
                return;
            }
            if (!t.done)
            {
                t.elapsedDelay = t.delay;
                t.Goto(t.FullDuration);
            }
            t.active = false;
        }

        internal static void Restart(Tween t)
        {
            t.Rewind();
            t.elapsedDelay = 0;
            t.playing = true;
        }

        private static void Clear()
        {
            live.ForEach(t => t.active = false);
            live.Clear();
        }
    }
}
