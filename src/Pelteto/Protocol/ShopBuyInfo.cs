/*
 * A serializable wrapper for a list of ShopBuyItemInfo entries.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ShopBuyInfo
	{
		public List<ShopBuyItemInfo> list;
	}
}
