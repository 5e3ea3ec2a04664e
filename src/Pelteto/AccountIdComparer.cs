/*
 * Compares account ids by numeric value through AccountId's operators, so null and the 0 id are
 * the same key.
 */
using System.Collections.Generic;

namespace Pelteto
{
    public class AccountIdComparer : IEqualityComparer<AccountId>
    {
        public bool Equals(AccountId x, AccountId y)
        {
            return x == y;
        }

        public int GetHashCode(AccountId id)
        {
            return ((ulong)id).GetHashCode();
        }
    }
}
