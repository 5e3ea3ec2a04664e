/*
 * Serializable campfire records: CampfireInfo keeps its end time in the serialized endTimeUTC
 * field, endTime converts it to local time on read and back to UTC on write, and CampfireList
 * wraps a list.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class CampfireInfo
    {
		public byte slot;
		public string nickname;
		public byte size;
		public DateTime endTime {
			get { return endTimeUTC.ToLocalTime (); }
			set { endTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime endTimeUTC;
	}
	
	[Serializable]
	public class CampfireList
    {
		public List<CampfireInfo> list;
    }

	[Serializable]
	public class RecvCampfireBuff
	{
		public uint buffCode1;
		public uint buffCode2;
		public bool isValid = true;
	}

}
