/*
 * Serializable payloads for guild total war results and rankings, relationships and event quests.
 * Several classes wrap raw fields in properties: integer or byte flags become bools, and times are
 * converted between UTC and local time. The two total war reward classes store local time in
 * recvDate and expose UTC. The quest classes do the reverse: they store UTC and expose local time.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	
    [Serializable]
	public class GuildTotalWarStartResult
	{
        public DataCode.Value sceneCode;
        public int  leftTicket;
        public List<PetInfo>    pet;
	}

    [Serializable]
    public class GuildTotalWarClearResult
    {
        public DataCode.Value guildTotalWarCode;
        public int  newRecord;
        public List<ItemInfo>   rewards;
        /// <summary>
        /// Any nonzero newRecord reads as true; the setter only ever writes 1 or 0.
        /// </summary>
        public bool isNewRecord { get { return 0 != newRecord; } set { newRecord = value ? 1 : 0; } }
    }

    [Serializable]
    public class GuildTotalWarCoopReward
    {
        public DateTime recvDate;
        public int rewardCount;
        public List<ItemInfo>   rewards;
        /// <summary>
        /// recvDate holds local time. Setting recvDateUTC converts the value to local before
        /// storing it, so reading it back returns the same instant.
        /// </summary>
        public DateTime recvDateUTC { get { return recvDate.ToUniversalTime(); } set { recvDate = value.ToLocalTime(); } }
    }

    [Serializable]
    public class GuildTotalWarCompetReward
    {
        public DateTime recvDate;
        public int rank;
        public List<ItemInfo> rewards;
        public DateTime recvDateUTC { get { return recvDate.ToUniversalTime(); } set { recvDate = value.ToLocalTime(); } }
    }

    [Serializable]
    public class GuildTotalWarDamageInfo
    {
        public long accountId;
        public long totalDamage;
    }

    [Serializable]
    public class GuildTotalWarInfo
    {
        public DataCode.Value   guildTotalWarCode;
        public int  rewardCount;
        public int  ticket;
        public int  hasPrevBattle;
    }

    [Serializable]
    public class GuildTotalWarCoopDamageList
    {
        public List<GuildTotalWarDamageInfo>    totalDamageList;
    }

    [Serializable]
    public class GuildTotalWarCompetInfo
    {
        public long totalDamage;
        public int  rank;
        public long guildId;
        public string   guildName;
        public string   guildEmblem;
    }

    //-----------------------------------------------------------------------------
    // 공용 서버와 통신하기 위한 결과물.
    //-----------------------------------------------------------------------------

    /// <summary>
    /// 관계 정보
    /// </summary>
    [Serializable]
    public class Relationship
    {
        public int relationshipCode;
    }

    [Serializable]
    public class RelationshipList
    {
        public List<Relationship> list;
    }

    [Serializable]
    public class EventQuestInfo 
    {
        /// <summary>
        /// Starts as null until the payload supplies an account.
        /// </summary>
        public AccountId accountId = null;
        public int quest_code;
        public int target_type;
        public int target_value;
		public byte is_cleared;
        /// <summary>
        /// A quest is claimable while it is still uncleared and currentCount has reached
        /// target_value. For example, target_value 10, currentCount 10 and is_cleared 0 gives true.
        /// </summary>
        public bool isReward                { get { return !iscleared && target_value <= currentCount; } }
        /// <summary>
        /// Only exactly 1 counts as cleared, unlike isNewRecord, where any nonzero value is true.
        /// </summary>
        public bool iscleared               { get { return 1 == is_cleared; } }
        /// <summary>
        /// Times are stored in UTC and default to DateTime.MinValue; s_time and e_time convert to
        /// and from local time.
        /// </summary>
        public System.DateTime s_timeUTC    = System.DateTime.MinValue;
        public System.DateTime e_timeUTC    = System.DateTime.MinValue;
        public System.DateTime s_time       { get { return s_timeUTC.ToLocalTime(); } set { s_timeUTC = value.ToUniversalTime(); } }
        public System.DateTime e_time       { get { return e_timeUTC.ToLocalTime(); } set { e_timeUTC = value.ToUniversalTime(); } }
        public int currentCount;
    }

    [Serializable]
    public class CommonEventQuestInfo
    {
		public int quest_code;
        public int target_type;
        public int target_value;
        public int condition_value1;
        public int condition_value2;
        public int condition_value3;
		public string url;
        public int   itemCode;
        public int   itemCount;
        public System.DateTime s_timeUTC = System.DateTime.MinValue;
        public System.DateTime e_timeUTC = System.DateTime.MinValue;
        public System.DateTime s_time { get { return s_timeUTC.ToLocalTime(); } set { s_timeUTC = value.ToUniversalTime(); } }
        public System.DateTime e_time { get { return e_timeUTC.ToLocalTime(); } set { e_timeUTC = value.ToUniversalTime(); } }
        /// <summary>
        /// Both bounds are exclusive: at exactly s_time or e_time the quest is not active.
        /// Local-converted times are compared with TimeManager.serverTime.
        /// </summary>
        public bool isActive          { get { return s_time < TimeManager.serverTime && e_time > TimeManager.serverTime; } }
    }

    [Serializable]
    public class EventQuestList
    {
        /// <summary>
        /// Per-account quest progress and quest definitions shared by all players arrive as
        /// separate lists.
        /// </summary>
        public List<EventQuestInfo> personal_list;
        public List<CommonEventQuestInfo>   common_list;
    }

    //-----------------------------------------------------------------------------
    // 공용 서버와 통신하기 위한 결과물. end
    //-----------------------------------------------------------------------------

    [Serializable]
    public class GuildTotalWarCompetLobbyInfo : GuildTotalWarCompetInfo
    {
        /// <summary>
        /// Adds the previous rank to a competition entry shown in the lobby.
        /// </summary>
        public int prevRank;
    }

    [Serializable]
    public class GuildTotalWarCompetList
    {
        public List<GuildTotalWarCompetInfo>    list;
    }
}
