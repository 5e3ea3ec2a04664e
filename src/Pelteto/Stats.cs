using UnityEngine;

namespace Pelteto
{
    public static class Stats
    {
        /// <summary>
        /// Rounds a computed stat to the nearest whole number, so 259.99997 becomes 260.
        /// </summary>
        static public int toInteger(float value)
        {
            return Mathf.RoundToInt(value);
        }
    }
}
