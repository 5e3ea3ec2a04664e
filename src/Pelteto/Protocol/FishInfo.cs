/*
 * Serializable fish data: Fish pairs a type with a value, FishBowl and FishInfoList wrap lists,
 * and FishInfo keeps endTimeUTC with endTime as its local-time view.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol{
	[Serializable]
	public class Fish{
		public int type;
		public int value;
	}

	[Serializable]
	public class FishBowl{
		public List<Fish> list;
	}

	[Serializable]
	public class FishInfo{
		public int fishId;
		public bool bobberEvent;
		public DateTime endTime{
			get { return endTimeUTC.ToLocalTime(); }
			set { endTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime endTimeUTC;
	}

	[Serializable]
	public class FishInfoList{
		public List<FishInfo> list;
	}
}
