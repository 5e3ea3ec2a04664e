// Stand-in for Unity's engine (UnityEngine.Random): seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        /// <summary>
        /// This never returns max; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-4f);
                return v.normalized;
            }
        }
    }
}
