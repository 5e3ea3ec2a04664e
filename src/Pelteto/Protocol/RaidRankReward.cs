/*
 * A serializable reward row: a rank, the rank's ratio and a coin amount.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RaidRankReward
	{
		public long rank;
		public float rankRatio;
		public uint coin;
	}
}
