using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The account's achievement record (counts and stat bonuses) and the codes of the achievements
	/// whose reward it has taken.
	/// </summary>
	[Serializable]
	public class AchievementList
	{
		public AccountAchievementRecord record;
		public List<uint> cleared;
	}
}
