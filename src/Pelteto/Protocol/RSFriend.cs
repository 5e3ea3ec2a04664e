/*
 * Serializable friend payloads: a friend's account summary and its list, a friend's equipment and
 * passive skills, and the results of sending cash points to one friend or to several. Times are
 * held in UTC fields. The local-time properties convert on each read, and also on write where a
 * setter exists.
 */
#define SAFE_MODE
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class FriendAccountInfo
    {
        public string nickname;
        public AccountId accountId;
        public AvatarId avatarId;
        public short level;
        public DataCode.Value playerCode;
        public DateTime updateTimeUTC;
        public DateTime sendTimeUTC;
        public FriendState relation;
        /// <summary>
        /// Defaults give a newly constructed record an empty user_id and a visible value of 1.
        /// </summary>
        public string user_id = string.Empty;
        public byte isNew;
        public byte visible = 1;
        /// <summary>
        /// Defaults to DateTime.MinValue. lastUseTime has no setter, so this field is the only way
        /// to change it.
        /// </summary>
        public DateTime lastUseTimeUTC = DateTime.MinValue;

        public DateTime updateTime
        {
            get { return this.updateTimeUTC.ToLocalTime(); }
            set { this.updateTimeUTC = value.ToUniversalTime(); }
        }

        public DateTime sendTime
        {
            get { return this.sendTimeUTC.ToLocalTime(); }
            set { this.sendTimeUTC = value.ToUniversalTime(); }
        }

        public DateTime lastUseTime
        { 
            get { return this.lastUseTimeUTC.ToLocalTime(); }
        }
    }

    [Serializable]
    public class FriendListInfo
    {
        public List<FriendAccountInfo> list;
    }

    [Serializable]
    public class FriendAvatarInfo
    {
        public AccountId accountId;
        public List<EquipInfo> equipments;
        public List<Skill> passives;
    }

    [Serializable]
    public class FriendSendCashPoint
    {
        public AccountId accountId;
        public int point;
        public DateTime sendTimeUTC;

        public DateTime sendTime
        {
            get { return this.sendTimeUTC.ToLocalTime(); }
            set { this.sendTimeUTC = value.ToUniversalTime(); }
        }
    }

    [Serializable]
    public class FriendSendCashPointAll
    {
        /// <summary>
        /// Accounts that received the points in a send-to-all.
        /// </summary>
        public List<AccountId> sendedFriend;
        public int point;
        public DateTime sendTimeUTC;

        public DateTime sendTime
        {
            get { return this.sendTimeUTC.ToLocalTime(); }
            set { this.sendTimeUTC = value.ToUniversalTime(); }
        }
    }
}
