using Pelteto.Protocol;

namespace Pelteto.Multi
{
    /// <summary>
    /// What a multiplayer raid gives at its end.
    /// </summary>
    public class RaidReward
    {
        /// <summary>
        /// One player's share: experience, raid points, coins and an item.
        /// </summary>
        public class PersonalReward
        {
            public ulong addExp;
            public int point;
            public uint coin;
            public ItemInfo item;
        }
    }
}
