// Stand-in for DOTween's easing equations: each family from its "In" curve, Out and InOut mirrored from it.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Easing
    {
        internal static float Eval(Tween t, float x)
        {
            // A curve is read over 0..1 here, whereas DOTween scales tween time to the curve's
            // last key time.
            if (t.curve != null && t.curve.keys != null && t.curve.keys.Length > 0)
            {
                return t.curve.Evaluate(x);
            }
            Ease e = t.ease == Ease.Unset ? Ease.OutQuad : t.ease;
            if (e == Ease.Linear || e >= Ease.Flash)
            {
                return x; // the flash eases blink around a linear ramp; here they are the ramp itself
            }
            int family = (int)e - (int)Ease.InSine;
            int kind = family % 3;
            Func<float, float> inCurve = In(family / 3);
            if (kind == 0)
            {
                return inCurve(x);
            }
            if (kind == 1)
            {
                return 1f - inCurve(1f - x);
            }
            return x < 0.5f ? inCurve(2f * x) / 2f : 1f - inCurve(2f - 2f * x) / 2f;
        }

        private static Func<float, float> In(int family)
        {
            switch (family)
            {
                case 0: return x => 1f - MathF.Cos(x * MathF.PI / 2f);
                case 1: return x => x * x;
                case 2: return x => x * x * x;
                case 3: return x => x * x * x * x;
                case 4: return x => x * x * x * x * x;
                case 5: return x => x <= 0f ? 0f : MathF.Pow(2f, 10f * (x - 1f));
                case 6: return x => 1f - MathF.Sqrt(1f - x * x);
                case 7: return x => x <= 0f || x >= 1f ? x : -MathF.Pow(2f, 10f * (x - 1f)) * MathF.Sin((x - 1.075f) * 2f * MathF.PI / 0.3f);
                case 8: return x => x * x * (2.70158f * x - 1.70158f);
                default: return x => 1f - OutBounce(1f - x);
            }
        }

        private static float OutBounce(float x)
        {
            if (x < 1f / 2.75f)
            {
                return 7.5625f * x * x;
            }
            if (x < 2f / 2.75f)
            {
                x -= 1.5f / 2.75f;
                return 7.5625f * x * x + 0.75f;
            }
            if (x < 2.5f / 2.75f)
            {
                x -= 2.25f / 2.75f;
                return 7.5625f * x * x + 0.9375f;
            }
            x -= 2.625f / 2.75f;
            return 7.5625f * x * x + 0.984375f;
        }
    }
}
