namespace Pelteto
{
	/// <summary>
	/// A total war opponent slot: its difficulty look and the reward for beating it.
	/// </summary>
	public class TotalWarTargetTemplate : BaseDataTemplate<Schemas.totalwar_target_t>
	{
		public TotalWarTargetTemplate(Schemas.totalwar_target_t entry) : base(entry)
		{
		}

		public DataCode.Value winRewardItem { get { return (DataCode.Value)entry.win_reward_type; } }
		public uint winRewardAmount { get { return entry.win_reward_amount; } }
		public string targetDifficultyIcon { get { return entry.target_difficulty_icon_name; } }
		public string targetDifficultyLabel { get { return entry.target_difficulty_icon_label; } }
	}
}
