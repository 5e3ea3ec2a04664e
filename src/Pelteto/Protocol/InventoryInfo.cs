/*
 * A serializable pair of item lists: the carried items and the equipment.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class InventoryInfo
	{
		public List<ItemInfo> items;
		public List<ItemInfo> equipments;
	}
}
