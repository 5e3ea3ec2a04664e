/*
 * Pairs the item given up for recycling with the item created from it.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RecycleItemResult
	{
		public ItemBase recycleItem;
		public AddedItemInfo createdItem;
	}
}
