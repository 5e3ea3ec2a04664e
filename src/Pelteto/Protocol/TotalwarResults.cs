/*
 * Serializable total war payloads for opponent lists, list refreshes, battle end results and shop
 * purchases.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class TotalwarInfoList
	{
		public List<TotalwarAccountInfo> totalwarList;
	}

	[Serializable]
	public class RefreshTotalwarListResult
	{
		public List<TotalwarAccountInfo> list;
		public int remainCount;
		/// <summary>
		/// Each new instance starts with the table's refresh cost until a payload value replaces
		/// it.
		/// </summary>
		public int cost = PropertyTable.totalWarMatchingRefreshCost;
	}

	/// <summary>
	/// Inherits totalWarList and adds rewards, the next list and supporter experience.
	/// </summary>
	[Serializable]
	public class EndTotalwarResult : TotalwarInfoList
	{
		public int coin;
		public int exp;
		public List<TotalwarAccountInfo> next_list;
		public List<SupporterExpInfo> supporters;
	}

	[Serializable]
	public class TotalwarShopBuyResult
	{
		public int adventureCoin;
		public uint itemCode;
		public int itemCount;
		public uint buycount;
	}
}
