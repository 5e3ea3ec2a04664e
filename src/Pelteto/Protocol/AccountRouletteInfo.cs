/*
 * Holds a roulette use count and connect data; connectTime converts on each access, and only
 * connectTimeUTC stores the value.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AccountRouletteInfo
	{
		public int useCount;
		public int connectMinute;
		public DateTime connectTime {
			get { return connectTimeUTC.ToLocalTime(); }
			set { connectTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime connectTimeUTC;
	}
}
