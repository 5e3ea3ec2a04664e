using System;
using System.Collections.Generic;

namespace Pelteto.Protocol{
	/// <summary>
	/// Not marked Serializable, though SeasonBundleListResult serializes lists of it.
	/// </summary>
	public class SeasonBundleInfo {
		public int bundleType;
		public int bundleId;
		public DataCode.Value bundleCode {
			get { return (DataCode.Value)bundleId; }
			set { bundleId = (int)value; }
		}
		public int itemCode;
		public int itemCount;
		public short receivecount;
		public DateTime startTime;
		public DateTime endTime;
		public DateTime receiptTime;
		public bool isCleared { 
			get {
				// Compares the full calendar date, so only a receipt from the current day
				// counts as cleared.
				return TimeManager.serverTime.Date == receiptTime.Date;
			}
		}
	};

	[Serializable]
	public class SeasonBundleListResult {
		public List<SeasonBundleInfo> display_list;
		public List<SeasonBundleInfo> personal_list;
	}
}
