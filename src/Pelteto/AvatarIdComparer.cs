/*
 * Compares avatar ids by value for hashed collections, hashing the id's ulong form so that equal
 * ids always get equal hashes.
 */
using System.Collections.Generic;

namespace Pelteto
{
    public class AvatarIdComparer : IEqualityComparer<AvatarId>
    {
        public bool Equals(AvatarId x, AvatarId y)
        {
            return x == y;
        }

        public int GetHashCode(AvatarId id)
        {
            return ((ulong)id).GetHashCode();
        }
    }
}
