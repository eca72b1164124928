// Stand-in for DOTween's Tween, Tweener and Sequence: timed playback with delay, ease, loops and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const double Eps = 1e-5;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal UnityEngine.AnimationCurve curve;
        internal bool relative, speedBased, unscaled, started, playFired;
        internal bool active = true, playing = true;
        internal double elapsedDelay, position;
        internal int frame;
        internal TweenCallback onPlay, onUpdate, onComplete;
        internal Sequence parent;
        internal double seqStart;
        internal bool done;

        internal double FullDuration => loops < 0 ? double.PositiveInfinity : (double)duration * loops;

        internal virtual void Startup()
        {
        }

        // Sets the animated values for a position (no callbacks).
        internal abstract void Render(double pos);

        internal virtual void Rewind()
        {
            if (started)
            {
                Render(0);
            }
            position = 0;
            done = false;
        }

        internal virtual bool TargetLost() => target is UnityEngine.Object o && o == null;

        // Moves to a position, runs the callbacks and tells whether the end was reached.
        internal virtual bool Goto(double pos)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            double full = FullDuration;
            bool end = pos >= full - Eps;
            position = end ? full : pos;
            Render(position);
            return Finish(end);
        }

        // Marks the end before the callbacks run, so that a callback cannot run this tween's end twice.
        internal bool Finish(bool end)
        {
            done |= end;
            TweenManager.Fire(onUpdate);
            if (end && active)
            {
                TweenManager.Fire(onComplete);
            }
            return end;
        }
    }

    public abstract class Tweener : Tween
    {
        // Applies the eased progress (0 = start value, 1 = end value).
        internal abstract void Apply(float k);

        internal override void Render(double pos)
        {
            if (duration <= 0f)
            {
                Apply(Easing.Eval(this, 1f));
                return;
            }
            int loop = (int)(pos / duration);
            double local = pos - loop * (double)duration;
            if (loops > 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            float x = (float)(local / duration);
            if (loopType == LoopType.Yoyo && (loop & 1) == 1)
            {
                x = 1f - x;
            }
            Apply(Easing.Eval(this, x));
        }
    }

    // A tween that animates nothing: DelayedCall and sequence callbacks, run through onComplete.
    internal sealed class CallTween : Tween
    {
        internal override void Render(double pos)
        {
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        private int loopIndex;

        internal Sequence()
        {
            duration = 0f;
        }

        internal void Add(Tween t, double at)
        {
            TweenManager.Detach(t);
            t.parent = this;
            t.seqStart = at + t.delay;
            t.delay = 0f;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add(t);
            duration = (float)Math.Max(duration, t.seqStart + t.FullDuration);
        }

        internal override bool TargetLost()
        {
            foreach (Tween t in items)
            {
                if (t.active && !t.done && t.TargetLost())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A sequence's own ease is never applied here; the items run on the raw position. DOTween
        /// eases a sequence's whole timeline.
        /// </summary>
        internal override void Render(double pos)
        {
            Run(pos);
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].Rewind();
            }
            position = 0;
            loopIndex = 0;
            done = false;
        }

        internal override bool Goto(double pos)
        {
            started = true;
            double full = FullDuration;
            bool end = pos >= full - Eps;
            if (end)
            {
                pos = full;
            }
            // loopType is not read for sequences here. Every loop replays the items forward after
            // a rewind, whereas DOTween plays the odd Yoyo loops of a sequence backwards.
            if (duration > 0f)
            {
                int loop = end ? loops - 1 : (int)(pos / duration);
                while (loopIndex < loop && active)
                {
                    Run(duration);
                    loopIndex++;
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        items[i].Rewind();
                    }
                }
                Run(pos - loopIndex * (double)duration);
            }
            else
            {
                Run(0);
            }
            position = pos;
            return active && Finish(end);
        }

        private void Run(double local)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                Tween t = items[i];
                if (t.active && !t.done && local >= t.seqStart - Eps)
                {
                    t.Goto(Math.Max(0, local - t.seqStart));
                }
            }
        }
    }
}
