/*
 * Serializable result holding two shard items, the rewarded item and an integer cost.
 */
using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// 신화장비를 조합
	/// </summary>
	[Serializable]
	public class ComposeEquipmentResult
	{
		public ItemInfo shard1;
		public ItemInfo shard2;
		public ItemInfo reward;
		public int cost;
	}
}
