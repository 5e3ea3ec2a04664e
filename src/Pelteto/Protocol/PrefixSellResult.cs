/*
 * A serializable record that holds a single unsigned 64-bit uid.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PrefixSellResult
	{
		public ulong uid;
	}
}
