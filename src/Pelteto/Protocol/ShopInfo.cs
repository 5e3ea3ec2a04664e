/*
 * A serializable shop listing: a version number and its ShopItemInfo entries.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ShopInfo
	{
		public int version;
		public List<ShopItemInfo> list;
	}
}
