/*
 * A serializable result that holds a level and a consumption count.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SupporterSkillLevelupResult
	{
		public int level;
		public int consumptionCount;
	}
}
