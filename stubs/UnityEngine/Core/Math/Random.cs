// Stand-in for the Unity engine's API: UnityEngine.Random (xorshift128 as Unity's; clock-seeded until InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>Between 0 and 1, both included.</summary>
        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

        /// <summary>Between min and max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>From min included to max excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + Next() % (uint)((long)max - min));
            return (int)(min - Next() % (uint)((long)min - max));
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                // a direction on the unit sphere, then a radius giving an even spread through the ball
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z) * (float)Math.Pow(value, 1.0 / 3.0);
            }
        }
    }
}
