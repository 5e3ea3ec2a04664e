/*
 * Experience potion results, with ExpPotionResult able to accumulate several single-use results
 * into one.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ItemUseResult
	{
		public ItemId	uid;
		public Int32	use;
	}

	[Serializable]
	public class ExpPotionResult
	{
		public ExpPotionResult() {
			useList = new List<ItemUseResult> ();
		}
		/// <summary>
		/// Takes avatarId and supporterId from the incoming result, appends only its first useList
		/// entry, which must exist, and adds its addExp to the running total; level and resultExp
		/// are left unchanged.
		/// </summary>
		public void addResult(ExpPotionResult result) {
			avatarId = result.avatarId;
			supporterId = result.supporterId;
			useList.Add(result.useList[0]);
			addExp += result.addExp;
		}

		public Int64 avatarId;
		public Int32 supporterId;
		public List<ItemUseResult> useList;
		public Int32 level;
		public Int64 addExp;
		public Int64 resultExp;
	}
}
