/*
 * Mail data: a post list with a count, the outcome of receiving one post or many at once, totals
 * after claiming gold or cash posts, and GM messages. Times are serialized in UTC fields and read
 * through properties that convert to local time, with the reverse on assignment.
 */
using System;
using System.Collections.Generic;


namespace Pelteto.Protocol{
	[Serializable]
	public class PostList {
		public uint count;
		public List<PostData> list;
	}

	[Serializable]
	public class ReceivedPostItem{
		public ulong id;
		public DataCode.Value postedItemCode;
		public int totalCount;
		public ItemInfo item;
		public BuffInfo buff;
		/// <summary>
		/// Exposes id as a PostId by casting both ways, so setting postId overwrites id.
		/// </summary>
		public PostId postId {
			get { return (PostId)id; }
			set { id = (ulong)value; }
		}
	}

	[Serializable]
	public class ReceivePostsAtOnce{
		/// <summary>
		/// Each add field has a matching total field for the same currency, down to the raid ticket
		/// pair.
		/// </summary>
		public uint addGold;
		public uint totalGold;
		public uint addCash;
		public uint totalCash;
		public uint addSubCash;
		public uint totalSubCash;
		public uint addCashPoint;
		public uint totalCashPoint;
        public int addRaidTicket;
        public int totalRaidTicket;
        public DateTime updateTime {
			get { return updateTimeUTC.ToLocalTime (); }
			set { updateTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime updateTimeUTC;
	}

	[Serializable]
	public class ReceiveGoldPosts{
		public int addGold;
		public int totalGold;
	}

	[Serializable]
	public class ReceiveCashPosts{
		public int addCash;
		public int totalCash;
		public int addSubCash;
		public int totalSubCash;
		public int addCashPoint;
		public int totalCashPoint;
		public DateTime updateTime {
			get { return updateTimeUTC.ToLocalTime (); }
			set { updateTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime updateTimeUTC;
	}

	[Serializable]
	public class GmMessageData
	{
		public ulong messageId;
		public ulong accountId;
		public string senderName;
		public string title;
		public string contents;
		public byte isRead;
		public DateTime expireDateUTC;

		/// <summary>
		/// Only exactly 1 counts as read; 0 and any other value report unread.
		/// </summary>
		public bool isReadMsg { get { return isRead == 1; } }
		public DateTime expireDateTime {
			get { return expireDateUTC.ToLocalTime (); }
			set { expireDateUTC = value.ToUniversalTime (); }
		}
	}

	[Serializable]
	public class GmMessageDataList
	{
		public List<GmMessageData> list;
	}
}
