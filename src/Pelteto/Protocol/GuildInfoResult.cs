/*
 * Guild payloads: results for one's own and other guilds, creation, members, history,
 * applications, hall object upgrades, attendance, shop purchases and campfire buffs. Every
 * timestamp lives in a UTC field, which is the serialized value, and a paired property returns it
 * in local time and converts assigned values back to UTC. Hall objects carry a numeric type that a
 * read-only property casts to GuildHallItemType.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol {
	[Serializable]
	public class MyGuildInfoResult {
		public int guildId;
		public GuildInfo info;
		public List<GuildMemberInfo> memberList;
		public List<GuildHistory> history;
		public List<GuildAttendanceInfo> attendance;
	}

	[Serializable]
	public class GuildInfoResult {
		public GuildInfo info;
		public List<GuildMemberInfo> memberList;
		public List<GuildHistory> history;
		public List<GuildAttendanceInfo> attendance;
		public int rank;
	}

	[Serializable]
	public class MakeGuildResult {
		public uint gold;
		public int guildId;
	}

	[Serializable]
	public class GuildMemberResult {
		public List<GuildMemberInfo> memberList;
	}

	[Serializable]
	public class GuildHistoryResult {
		public List<GuildHistory> history;
	}

	[Serializable]
	public class ApplyResult {
		public int guildId;
		/// <summary>
		/// Starts at -1, so a result whose applyType is never filled keeps -1 instead of 0.
		/// </summary>
		public sbyte applyType = -1;
	}

	[Serializable]
	public class GuildSimpleList {
		public List<GuildSimpleInfo> list;
	}

	[Serializable]
	public class GuildObjectUpgradeResult {
		public int cost;
		public DateTime upgradeEndTime {
			get { return upgradeEndTimeUTC.ToLocalTime(); }
			set { upgradeEndTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime upgradeEndTimeUTC = DateTime.MinValue;
		public long point;
	}

	[Serializable]
	public class AccountIdWrap {
		public AccountId accountId;
	}

	[Serializable]
	public class GuildAttendanceInfo {
		public AccountId accountId;
		public DateTime rewardRecvDate {
			get { return rewardRecvDateUTC.ToLocalTime(); }
			set { rewardRecvDateUTC = value.ToUniversalTime(); }
		}
		public DateTime rewardRecvDateUTC = DateTime.MinValue;
	}

	[Serializable]
	public class GuildShopBuyResult {
		public int guildCoin;
		public uint itemCode;
		public int itemCount;
		public uint buycount;
	}

	[Serializable]
	public class GuildUpgradeCancelResult {
		public int cost;
		public long point;
	}

	[Serializable]
	public class GuildUpgradeCompleteResult {
		/// <summary>
		/// Reads objectType as a GuildHallItemType, e.g. objectType 2 gives the member whose value
		/// is 2; there is no setter, so change objectType instead.
		/// </summary>
		public GuildHallItemType itemType { get { return (GuildHallItemType)objectType; } }
		public byte objectType;
		public byte lv;
	}

	[Serializable]
	public class GuildObjectInfo
	{
		public GuildHallItemType itemType { get { return (GuildHallItemType)objectId; } }
		public byte lv;
		/// <summary>
		/// Defaults to -1, so itemType of an instance with no objectId set is the GuildHallItemType
		/// value -1.
		/// </summary>
		public Int32 objectId = -1;
	}

	[Serializable]
	public class GetObjectAllResult 
	{
		public List<GuildObjectInfo> list;
	}

	[Serializable]
	public class GuildCampfireInfo
	{
		public string nickname;
		public int buffCode;
		public byte isBig;
		public DateTime endTime {
			get { return endTimeUTC.ToLocalTime(); }
			set { endTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime endTimeUTC;
	}

	[Serializable]
	public class GuildCampfireBuffResult
	{
		public int buffCode;
		public DateTime endTime {
			get { return endTimeUTC.ToLocalTime(); }
			set { endTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime endTimeUTC;
	}
}
