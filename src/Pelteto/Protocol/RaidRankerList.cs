using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One page of raid rankers; start_rank is the rank of the first entry.
	/// </summary>
	[Serializable]
	public class RaidRankerList
	{
		public int start_rank;
		public List<RaidScoreData> list;
	}
}
