namespace Pelteto
{
	/// <summary>
	/// A world map reward step: clears of a kind to reach in a nation and the item it gives.
	/// </summary>
	public class WorldRewardTemplate : BaseDataTemplate<Schemas.world_reward_t>
	{
		public WorldRewardTemplate(Schemas.world_reward_t entry) : base(entry)
		{
		}

		public DataCode.Value worldRewardCode { get { return (DataCode.Value)entry.world_reward_code; } }
		public WorldRewardTable.RewardType rewardType { get { return (WorldRewardTable.RewardType)entry.rewardType; } }
		public StageNation nation { get { return (StageNation)entry.nation; } }
		public uint targetCount { get { return entry.target_count; } }
		public DataCode.Value reward { get { return (DataCode.Value)entry.reward; } }
	}
}
