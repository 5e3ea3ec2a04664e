/*
 * A serializable pair of one PrefixScroll and an unsigned cash amount.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PrefixRerollResult
	{
		public PrefixScroll prefix;
		public uint cash;
	}
}
