/*
 * Holds daily dungeon setup and in-app purchase start and finish results; unlike the purchase
 * classes, DailyDungeonInitData stores local times and exposes UTC views that convert on read and
 * write.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class DailyDungeonInitData {
		
		public DateTime start_day;
		public DateTime today;

		public byte type;

		public ElementType elementType {
			get {
				// 7일 주기로 원소 bonus rule 이 업데이트 되도록 함.
				if (DateTime.Now.Date != today.Date) {
					// On a day other than today, derives the element from days since start_day:
					// 17.5 days gives 17, weeks 2 plus remainder 3, so (2 + 3) % 7 = element 5; on
					// the same day the server-sent type is used.
					double timeinterval = (DateTime.Now - start_day).TotalDays;
					int avgWeek = (int)timeinterval / 7;
					int rmdinterval = (int)(timeinterval) % 7;
					return (ElementType)((avgWeek + rmdinterval) % 7);
				}
				return (ElementType)type;
			}
		}

		public DateTime start_day_utc {
			get { return start_day.ToUniversalTime (); }
			set { start_day = value.ToLocalTime (); }
		}

		public DateTime today_utc {
			get { return today.ToUniversalTime (); }
			set { today = value.ToLocalTime (); }
		}
	}

    [Serializable]
	public class InAppPurchaseStartResult {
		public long purchase_idx;
		public DateTime start_time {
			get { return start_time_utc.ToLocalTime (); }
			set { start_time_utc = value.ToUniversalTime (); }
		}
		public DateTime start_time_utc;
	}

	[Serializable]
	public class InAppPurchaseFinishResult {
		public long purchase_idx;
		public List<ItemInfo> items;
		public int alreadyComplete;
		/// <summary>
		/// True for any nonzero alreadyComplete value.
		/// </summary>
		public bool isAlreadyCompleted { get { return alreadyComplete != 0; } }
		public DateTime recv_time {
			get { return recv_time_utc.ToLocalTime (); }
			set { recv_time_utc = value.ToUniversalTime (); }
		}
		public DateTime recv_time_utc;
	}
}
