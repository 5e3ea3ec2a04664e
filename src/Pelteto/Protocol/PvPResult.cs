/*
 * PvP standing data: a compact and a full player summary, a ranking entry, the top ranking list
 * and a ticket purchase cost. Unlike most protocol classes here, ticket times are stored as local
 * DateTime fields, with ticketUpdateTimeUTC converting to UTC on read and back to local on write.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PvPMyInfo_mini {
		public ulong rank;
		public uint score;
		public int ticket;
		public DateTime ticketUpdateTime;
		public DateTime ticketUpdateTimeUTC {
			get { return ticketUpdateTime.ToUniversalTime (); }
			set { ticketUpdateTime = value.ToLocalTime (); }
		}
	}
	/// <summary>
	/// PvP my info.
	/// </summary>
	[Serializable]
	public class PvPMyInfo {
		public PvPMyInfo() {}
		/// <summary>
		/// Copies another record field by field, using setTicket and setTicketUpdateTime for the
		/// ticket values; leagueChange is not copied and stays 0.
		/// </summary>
		public PvPMyInfo(PvPMyInfo other) {
			rank = other.rank;
			total = other.total;
			score = other.score;
			league = other.league;
			room = other.room;
			setTicket(other.ticket);
			setTicketUpdateTime(other.ticketUpdateTime);
			win = other.win;
			winContinue = other.winContinue;
			lose = other.lose;
			hasReward = other.hasReward;
			winRewardCount = other.winRewardCount;
			// Caps the copied count at 5, so a source value of 7 becomes 5; values of 5 or less
			// are kept.
			if(winRewardCount>5) winRewardCount = 5;
			winRewardItemCode = other.winRewardItemCode;
		}
		public ulong rank;
		public ulong total;
		public uint score;
		public uint league = 1;
		public uint room = 1;
		public short leagueChange;
		public int ticket;
		public DateTime ticketUpdateTime;
		public int win;
		public int winContinue;
		public int lose;
		public byte hasReward;
		public int winRewardCount;
		public int winRewardItemCode;
		/// <summary>
		/// True only when hasReward is exactly 1.
		/// </summary>
		public bool isRewarded { get { return hasReward == 1; } }
		public DataCode.Value winRewardItemDataCode {
			get { return (DataCode.Value)winRewardItemCode; }
			set { winRewardItemCode = (int)value; }
		}
		public DateTime ticketUpdateTimeUTC {
			get { return ticketUpdateTime.ToUniversalTime (); }
			set { ticketUpdateTime = value.ToLocalTime (); }
		}
		public void setTicket(int count) {
			ticket = count;
		}
		public void setTicketUpdateTime(DateTime updateTime) {
			ticketUpdateTime = updateTime;
		}
    }
	/// <summary>
	/// PvP rank.
	/// </summary>
	[Serializable]
	public class PvPRank {
		public ulong accountId;
		public string name;
		public uint score;
		public int playerCode;
		public int level;
		public DataCode.Value playerDataCode {
			get { return (DataCode.Value)playerCode; }
			set { playerCode = (int)value; }
		}
		/// <summary>
		/// league, room and visible all start at 1.
		/// </summary>
		public uint league = 1;
		public uint room = 1;
		public string user_id = string.Empty;
		public int rank;
		public int total;
		public byte visible = 1;
	}
	/// <summary>
	/// PvP top ranking.
	/// </summary>
	[Serializable]
	public class PvPTopRanking {
		public List<PvPRank> list;
	}

	[Serializable]
	public class PvPTicketBuyResult {
		public uint cost;
	}
}
