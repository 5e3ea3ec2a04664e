using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The own raid ranking; a rank of 0 means not ranked yet.
	/// </summary>
	[Serializable]
	public class RaidScoreInfo
	{
		public int score;
		public long rank;
		public float rankRatio;
		public bool isReward;
		public long total;
		public long totalPage;
	}
}
