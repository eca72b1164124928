// Stand-in for UnityEngine's Random: seeded pseudo-random numbers and points.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed)
        {
            // A seed yields other numbers here than the same seed in Unity.
            _rng = new System.Random(seed);
        }

        /// <summary>
        /// Private and below 1 here; Unity's Random.value is public and can return 1.
        /// </summary>
        private static float value => (float)_rng.NextDouble();

        // Float overload: both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)(_rng.Next(0, 16777217) / 16777216.0);
        }

        // Int overload: max exclusive; equal ends give min, reversed ends give (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive < minInclusive)
            {
                return _rng.Next(maxExclusive + 1, minInclusive + 1);
            }
            return maxExclusive == minInclusive ? minInclusive : _rng.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = value * 2f * MathF.PI;
                float r = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(a) * r, MathF.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float a = value * 2f * MathF.PI;
                float r = MathF.Sqrt(1f - z * z);
                return new Vector3(MathF.Cos(a) * r, MathF.Sin(a) * r, z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);
    }
}
