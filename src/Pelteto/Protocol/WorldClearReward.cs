/*
 * Lists the world reward codes granted for world clears, one WorldClearRewardInfo per code.
 */
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol{
	[Serializable]
	public class WorldClearRewardInfo{
		public int worldRewardCode;
	}

	[Serializable]
	public class GetWorldClearReward{
		public List<WorldClearRewardInfo> list;
	}
}
