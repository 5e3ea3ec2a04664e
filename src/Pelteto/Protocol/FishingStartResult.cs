using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A cast of the line: when the fish bites, and how many casts the day's bait allows.
	/// </summary>
	[Serializable]
	public class FishingStartResult
	{
		public DateTime fishUpTimeUTC;
		public int count;
		public int maxCount;

		public DateTime fishUpTime
		{
			get { return fishUpTimeUTC.ToLocalTime(); }
		}
	}
}
