using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Cards refunded by resetting a supporter's grade, and the gold it cost.
	/// </summary>
	[Serializable]
	public class SupporterGradeInitializationdResult
	{
		public int card;
		public uint cost;
	}
}
