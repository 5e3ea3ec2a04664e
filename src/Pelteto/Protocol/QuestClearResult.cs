using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The rewarded quest and the one that follows it; Invalid when none follows.
	/// </summary>
	[Serializable]
	public class QuestClearResult
	{
		public int questCode;
		public int nextQuestCode;

		public DataCode.Value questDataCode { get { return (DataCode.Value)questCode; } }
		public DataCode.Value nextQuestDataCode { get { return (DataCode.Value)nextQuestCode; } }
	}
}
