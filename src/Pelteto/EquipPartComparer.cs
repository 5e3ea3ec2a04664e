/*
 * Equality comparer for EquipPart.Value that compares by value and hashes with the enum's own
 * GetHashCode, for use as a dictionary or set comparer.
 */
using System.Collections.Generic;

namespace Pelteto
{
    public class EquipPartComparer : IEqualityComparer<EquipPart.Value>
    {
        public bool Equals(EquipPart.Value x, EquipPart.Value y)
        {
            return x == y;
        }

        public int GetHashCode(EquipPart.Value obj)
        {
            return obj.GetHashCode();
        }
    }
}
