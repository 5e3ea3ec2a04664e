/*
 * A serializable pair of one PrefixScroll and an unsigned gold amount.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PrefixRankupResult
	{
		public PrefixScroll prefix;
		public uint gold;
	}
}
