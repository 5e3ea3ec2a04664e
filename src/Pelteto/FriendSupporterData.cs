using System;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// A friend's represent supporter that can join a stage; after each use it rests for a day.
    /// </summary>
    public class FriendSupporterData
    {
        DateTime _lastUseTimeUTC = DateTime.MinValue;

        public RepresentSupporterListInfo info { get; private set; }

        public bool hasCoolTime
        {
            get { return _lastUseTimeUTC != DateTime.MinValue && !DateTimeUtil.isPassedMoreADay(_lastUseTimeUTC); }
        }

        public FriendSupporterData(RepresentSupporterListInfo info)
        {
            this.info = info;
            _lastUseTimeUTC = info.lastUseTimeUTC;
        }

        public void updateUseTime(DateTime lastUseTimeUTC)
        {
            _lastUseTimeUTC = DateTime.SpecifyKind(lastUseTimeUTC, DateTimeKind.Utc);
        }

        /// <summary>
        /// Supporters off cooldown first, then the strongest.
        /// </summary>
        static public int sortSupporters(FriendSupporterData lhs, FriendSupporterData rhs)
        {
            if (lhs.hasCoolTime != rhs.hasCoolTime)
            {
                return lhs.hasCoolTime ? 1 : -1;
            }
            return rhs.info.representBattlePower.CompareTo(lhs.info.representBattlePower);
        }
    }
}
