/*
 * A serializable result: one consumption count and one ItemInfo.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SupporterEssenceResult
	{
		public ushort consumption;
		public ItemInfo item;
	}
}
