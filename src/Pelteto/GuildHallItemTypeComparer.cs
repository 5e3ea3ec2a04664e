using System.Collections.Generic;

namespace Pelteto
{
    public class GuildHallItemTypeComparer : IEqualityComparer<GuildHallItemType>
    {
        public bool Equals(GuildHallItemType x, GuildHallItemType y)
        {
            return x == y;
        }

        public int GetHashCode(GuildHallItemType obj)
        {
            return (int)obj;
        }
    }
}
