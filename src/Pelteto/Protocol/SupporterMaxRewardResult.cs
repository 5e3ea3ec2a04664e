/*
 * A serializable result that holds a single consumption count.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SupporterMaxRewardResult
	{
		public ushort consumptionCount;
	}
}
