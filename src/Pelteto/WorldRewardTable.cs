using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// World map rewards keyed by code and listed per kind and nation in code order, which is the
	/// order they are claimed in.
	/// </summary>
	[Skip]
	public class WorldRewardTable : DataTableByDataCode<WorldRewardTable, WorldRewardTemplate>
	{
		public enum RewardType
		{
			tripleStar = 1,
			tripleSGrade = 2,
		}

		Dictionary<int, List<WorldRewardTemplate>> _lists = new Dictionary<int, List<WorldRewardTemplate>>();

		public WorldRewardTable(Schemas.world_reward_table table) : base(table.world_reward_template.Length)
		{
			for (int i = 0; i < table.world_reward_template.Length; ++i)
			{
				Schemas.world_reward_t entry = table.world_reward_template[i];
				WorldRewardTemplate template = new WorldRewardTemplate(entry);
				add(entry.world_reward_code, template);
				getTemplates(template.rewardType, template.nation).Add(template);
			}
			foreach (List<WorldRewardTemplate> list in _lists.Values)
			{
				list.Sort(delegate(WorldRewardTemplate lhs, WorldRewardTemplate rhs) { return lhs.worldRewardCode.CompareTo(rhs.worldRewardCode); });
			}
		}

		/// <summary>
		/// The steps of the kind in the nation; the list is created empty on first use.
		/// </summary>
		public List<WorldRewardTemplate> getTemplates(RewardType rewardType, StageNation nation)
		{
			int key = ((int)rewardType << 16) + (int)nation;
			List<WorldRewardTemplate> list = null;
			if (!_lists.TryGetValue(key, out list))
			{
				list = new List<WorldRewardTemplate>();
				_lists.Add(key, list);
			}
			return list;
		}

		/// <summary>
		/// Position of the reward among the steps of its kind and nation, -1 when it is not one.
		/// </summary>
		public int getRewardedIndex(RewardType rewardType, StageNation nation, DataCode.Value rewardCode)
		{
			List<WorldRewardTemplate> list = getTemplates(rewardType, nation);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].worldRewardCode == rewardCode)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
