using System;

namespace Pelteto
{
    /// <summary>
    /// Drops of a breakable entity: with chance rate, between min and max drops, each holding
    /// between min and max items (both ends included).
    /// </summary>
    [Serializable]
    public class BreakableEntityDropInfo
    {
        public DataCode.Value dropItemCode;
        public float rate = 1f;
        public int minDropCount = 1;
        public int maxDropCount = 1;
        public int minItemCount = 1;
        public int maxItemCount = 1;

        public int getRandomDropCount()
        {
            return UnityEngine.Random.Range(minDropCount, maxDropCount + 1);
        }

        public int getRandomItemCount()
        {
            return UnityEngine.Random.Range(minItemCount, maxItemCount + 1);
        }
    }
}
