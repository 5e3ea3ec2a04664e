/*
 * Equality comparer for ElementType that compares values directly and hashes by the underlying
 * integer, for dictionary and set keys.
 */
using System.Collections.Generic;

namespace Pelteto
{
    public class ElementTypeComparer : IEqualityComparer<ElementType>
    {
        public bool Equals(ElementType x, ElementType y)
        {
            return x == y;
        }

        public int GetHashCode(ElementType obj)
        {
            return (int)obj;
        }
    }
}
