using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// An account buff with its time window; asAvatarId 0 means it counts for every avatar.
	/// </summary>
	[Serializable]
	public class BuffInfo
	{
		public int buffCode;
		public AvatarId asAvatarId;
		public DateTime startTimeUTC;
		public DateTime endTimeUTC;
		public DateTime startTime {
			get { return startTimeUTC.ToLocalTime(); }
			set { startTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime endTime {
			get { return endTimeUTC.ToLocalTime(); }
			set { endTimeUTC = value.ToUniversalTime(); }
		}
	}
}
