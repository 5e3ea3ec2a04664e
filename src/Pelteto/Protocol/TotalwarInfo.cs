/*
 * Total war data: an account's supporter teams, each listing supporter id, grade, level and skill
 * level, plus equipment, wrapped with a numeric result.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol {
	[Serializable]
	public class TotalwarTeamInfo {
		public List<TotalwarSupporterInfo> teamInfo;
	}

	[Serializable]
	public class TotalwarSupporterInfo {
		public int supporterId;
		public int grade;
		public int lv;
		public Int16 skillLevel = 1;
	}
	[Serializable]
	public class TotalwarInfoResult {
		public int result;
		public TotalwarInfo info;
	}
	[Serializable]
	public class TotalwarInfo {
		public AccountId accountId;
		public List<TotalwarTeamInfo> supporters;
		/// <summary>
		/// Starts as an empty list rather than null.
		/// </summary>
		public List<ItemInfoEx> equip = new List<ItemInfoEx>();
	}
}
