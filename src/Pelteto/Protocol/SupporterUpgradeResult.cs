using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The supporter after a grade or class up, the cards used and the gold spent (0 for a grade
	/// up).
	/// </summary>
	[Serializable]
	public class SupporterUpgradeResult
	{
		public DataCode.Value npcCode;
		public ushort consumption;
		public uint cost;
	}
}
