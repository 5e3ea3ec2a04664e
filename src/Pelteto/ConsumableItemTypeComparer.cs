/*
 * Compares consumable item type values by equality and hashes each by its integer value, so the
 * type can key dictionaries and sets.
 */
using System.Collections.Generic;

namespace Pelteto
{
    public class ConsumableItemTypeComparer : IEqualityComparer<ConsumableItemType.Value>
    {
        public bool Equals(ConsumableItemType.Value x, ConsumableItemType.Value y)
        {
            return x == y;
        }

        public int GetHashCode(ConsumableItemType.Value obj)
        {
            return (int)obj;
        }
    }
}
