using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public static class RandomUtil
    {
        /// <summary>
        /// True with the given chance, from 0 (never) to 1 (always).
        /// </summary>
        static public bool isHit(float rate)
        {
            return Random.Range(0f, 1f) < rate;
        }

        static public T selectRandomly<T>(List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
