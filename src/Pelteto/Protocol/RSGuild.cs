/*
 * Serializable guild records: a listing entry, the full guild with its hall objects, members, and
 * history entries. GuildInfo tracks one hall object upgrade at a time through objectId and
 * upgradeEndTimeUTC, with objectId 0 meaning none in progress. The point setters keep guildPoint
 * at or below PropertyTable.countMaxGuildPoint and decreases stop at zero. guildObjectInfo is read
 * without null checks, so it must be filled, for example by setGuildObjectInfo, before those
 * reads.
 */
#define SAFE_MODE
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class GuildSimpleInfo
    {
        public int guildId;
        public string guildName;
        public string guildEmblem;
        public string masterName;
        public byte applyType;
    }

    [Serializable]
    public class GuildInfo : GuildSimpleInfo
    {
        /// <summary>
        /// Defaults for a newly constructed record: level 1 and a 30-member cap.
        /// </summary>
        public short guildLv = 1;
        public string introduction;
        public AccountId master;
        public AccountId subMaster;
        public long guildPoint;
        public byte maxMember = 30;
        /// <summary>
        /// Id of the hall object currently upgrading, compared with GuildObjectInfo.objectId in
        /// getUpgradeState. 0 means no upgrade.
        /// </summary>
        public byte objectId;
        public string notice;

        public DateTime upgradeEndTimeUTC = DateTime.MinValue;
        public DateTime reg_dateUTC = DateTime.MinValue;
        public Dictionary<GuildHallItemType, GuildObjectInfo> guildObjectInfo;

        /// <summary>
        /// Set only through setCampfireInfo and cleared by resetGuildInfo.
        /// </summary>
        public GuildCampfireInfo campfireInfo { get; private set; }

        public bool isValid()
        {
            // An id of 0 or below is treated as no guild.
            return this.guildId > 0;
        }

        public void resetGuildInfo()
        {
            // Clear runs before the reference is dropped, so anything else holding the same
            // dictionary sees it emptied. Clear throws if guildObjectInfo is already null.
            this.guildObjectInfo.Clear();
            this.guildObjectInfo = null;
            this.campfireInfo = null;
        }

        public DateTime reg_date
        {
            get { return this.reg_dateUTC.ToLocalTime(); }
            set { this.reg_dateUTC = value.ToUniversalTime(); }
        }

        public DateTime upgradeEndTime
        {
            get { return this.upgradeEndTimeUTC.ToLocalTime(); }
            set { this.upgradeEndTimeUTC = value.ToUniversalTime(); }
        }

        /// <summary>
        /// Starts tracking an upgrade. totalPoint is stored as given, without the cap that
        /// setGuildPoint applies.
        /// </summary>
        public void setUpgradeObjectInfo(byte levelUpObject, DateTime endTimeUTC, long totalPoint)
        {
            this.objectId = levelUpObject;
            this.upgradeEndTimeUTC = endTimeUTC;
            this.guildPoint = totalPoint;
        }

        public void setCampfireInfo(GuildCampfireInfo fireInfo)
        {
            this.campfireInfo = fireInfo;
        }

        /// <summary>
        /// Restores the point total through setGuildPoint, so the cap applies, and clears the
        /// in-progress upgrade.
        /// </summary>
        public void cancelUpgradeObjecInfo(long point)
        {
            this.setGuildPoint((uint)point);
            this.objectId = 0;
            this.upgradeEndTimeUTC = DateTime.MinValue;
        }

        /// <summary>
        /// Returns without changes for a type not in the dictionary. Otherwise it sets the fetched
        /// entry's id and level, with level narrowed to byte, and clears the upgrade marker.
        /// </summary>
        public void upgradeCompleteGuildObject(GuildHallItemType type, int level)
        {
            if (!this.guildObjectInfo.ContainsKey(type))
            {
                return;
            }

            GuildObjectInfo info = this.guildObjectInfo[type];
            info.objectId = (int)type;
            info.lv = (byte)level;
            this.objectId = 0;
            this.upgradeEndTimeUTC = DateTime.MinValue;
        }

        public bool isMaster(AccountId id)
        {
            return (this.master == id);
        }

        /// <summary>
        /// Example: objectId 3 with upgradeEndTimeUTC ten seconds after server UTC gives LevelUp
        /// for the object with id 3, and Complete once that time passes. Every other object gets
        /// Ready.
        /// </summary>
        public GuildHallIconState getUpgradeState(GuildObjectInfo info)
        {
            if (0 == this.objectId)
            {
                return GuildHallIconState.Ready;
            }

            if (this.objectId == (byte)info.objectId)
            {
                if (0 < this.upgradeEndTimeUTC.Subtract(TimeManager.serverTimeUTC).TotalSeconds)
                {
                    return GuildHallIconState.LevelUp;
                }
                else
                {
                    return GuildHallIconState.Complete;
                }
            }

            return GuildHallIconState.Ready;
        }

        public void setGuildObjectInfo(List<GuildObjectInfo> list)
        {
            // Always builds a new dictionary keyed through GuildHallItemTypeComparer. The first
            // entry for each itemType wins and later duplicates are dropped.
            this.guildObjectInfo = new Dictionary<GuildHallItemType, GuildObjectInfo>(new GuildHallItemTypeComparer());
            for (int i = 0, max = list.Count; i < max; i++)
            {
                GuildObjectInfo info = list[i];
                if (!this.guildObjectInfo.ContainsKey(info.itemType))
                {
                    this.guildObjectInfo.Add(info.itemType, info);
                }
            }
        }

        public int getGuildObjectLevel(GuildHallItemType type)
        {
            // The indexer throws KeyNotFoundException for a type not in the dictionary.
            return this.guildObjectInfo[type].lv;
        }

        public void setGuildPoint(uint n)
        {
            this.guildPoint = n;
            if (this.guildPoint > PropertyTable.countMaxGuildPoint)
            {
                this.guildPoint = PropertyTable.countMaxGuildPoint;
            }
        }

        public void increaseGuildPoint(uint n)
        {
            // The sum is computed as long, so it cannot overflow for uint n. Example with a cap of
            // 1000: 950 plus 60 gives 1010, so the point becomes 1000.
            if (this.guildPoint + n >= PropertyTable.countMaxGuildPoint)
            {
                this.guildPoint = PropertyTable.countMaxGuildPoint;
            }
            else
            {
                this.guildPoint += n;
            }
        }
        
        public void decreaseGuildPoint(uint n)
        { 
            // Floors at zero rather than going negative: removing 50 from 30 leaves 0.
            if (this.hasEnoughGuildPoint(n))
            {
                this.guildPoint -= n;
            }
            else
            {
                this.guildPoint = 0;
            }
        }

        public bool hasEnoughGuildPoint(uint n)
        {
            return (this.guildPoint >= n);
        }
    }

    [Serializable]
    public class GuildMemberInfo
    {
        public AccountId accountId;
        public AvatarId avatarId;
        public string nickname;
        public string name;
        public int level;
        public DataCode.Value playerCode;
        /// <summary>
        /// Defaults give a new member record an empty user_id, visible 1 and MinValue times.
        /// </summary>
        public string user_id = string.Empty;
        public byte visible = 1;
        public DateTime reg_dateUTC = DateTime.MinValue;
        public DateTime updateTimeUTC = DateTime.MinValue;

        public DateTime reg_date
        {
            get { return this.reg_dateUTC.ToLocalTime(); }
            set { this.reg_dateUTC = value.ToUniversalTime(); }
        }

        public DateTime updateTime
        {
            get { return this.updateTimeUTC.ToLocalTime(); }
            set { this.updateTimeUTC = value.ToUniversalTime(); }
        }                
    }

    [Serializable]
    public class GuildHistory
    {
        /// <summary>
        /// Values count up from 0 in declaration order, so inserting a member shifts the numeric
        /// value of every later one.
        /// </summary>
        public enum HistoryType : int
        {
            None = 0,
            Join,
            Leave,
            Deport,
            AppointManager,
            AppointSubManager,
            ReleaseSubManager,
            ChangeNotice,
            ChangeIntroduction,
            ChangeEmblem,
            changeApplyType,
            changePoint,
            upgradeGuildHallComplete,
            upgradeCampfireComplete,
            upgradeFirewoodComplete,
            upgradeOrbComplete,
            upgradeFlagComplete,
            upgradeWeaponHolderComplete,
            upgradeShopComplete,
            Dissolution,
        }

        public enum NonHistoryType : int
        { 
            None = 0,
            /// <summary>
            /// none is an alias of None, both 0, so upgradeGuildHallStart is 1 and the rest count
            /// up from there.
            /// </summary>
            none = None,
            upgradeGuildHallStart,
            upgradeCampfireStart,
            upgradeFirewoodStart,
            upgradeOrbStart,
            upgradeFlagStart,
            upgradeWeaponHolderStart,
            upgradeShopStart,
            upgradeGuildHallCancel,
            upgradeCampfireCancel,
            upgradeFirewoodCancel,
            upgradeOrbCancel,
            upgradeFlagCancel,
            upgradeWeaponHolderCancel,
            upgradeShopCancel,
            makeGuildCampfire,
            showGuildCampfireMsg
        }

        public long idx;
        public HistoryType historyType;
        public string nickname;
        public DataCode.Value playerCode;
        public int value;
        public DateTime regtimeUTC = DateTime.MinValue;
        public string user_id = string.Empty;
        public byte visible = 1;

        public DateTime regtime
        {
            get { return this.regtimeUTC.ToLocalTime(); }
            set { this.regtimeUTC = value.ToUniversalTime(); }
        }
    }
}
