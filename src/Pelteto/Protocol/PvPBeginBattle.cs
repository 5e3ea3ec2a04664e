/*
 * PvP payloads: opponent data at battle start, score and gold after a battle, league and rank
 * rewards, win-streak count and rewards, and cash point exchange steps.
 */
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PvPBeginBattle
    {
		public UInt64 id;
		/// <summary>
		/// Views the serialized id as an AccountId; assigning it writes back to id.
		/// </summary>
		public AccountId accountId {
			get { return (AccountId)id; }
			set { id = (UInt64)value; }
		}
		public Protocol.AvatarInfo enemy;
		public Protocol.SupporterInfo mainSupporter;
		public Protocol.SupporterInfo subSupporter;
		public ItemInfo costumeInfo;
	}
	
	[Serializable]
	public class PvPEndBattle
	{
		public bool win;
		public int gainScore;

		public uint totalScore;
		public ulong gainGold;
	}

	[Serializable]
	public class PvPReward
	{
		public uint league;
		public uint leagueLevel;

		public uint gold;
		public uint cash;
		public uint subCash;
	}

	[Serializable]
	public class PvPRankReward
	{
		public uint league;
		public uint leagueRank;
		
		public List<ItemBase> itemList;
	}

	[Serializable]
	public class PvPReturnWinContinue {
		public uint winContinue;
	}

	[Serializable]
	public class PvPWinReward {
		public Protocol.ItemInfo item;
		public int nextRewardCode;
		/// <summary>
		/// Casts nextRewardCode to and from DataCode.Value, so either member can be set.
		/// </summary>
		public Pelteto.DataCode.Value nextRewardDataCode {
			get { return (Pelteto.DataCode.Value)nextRewardCode; }
			set { nextRewardCode = (int)value; }
		}
	}

	[Serializable]
	public class CashPointExchangeResult
    {
		public uint step;
		public uint count;
	}
}
