namespace Pelteto
{
	/// <summary>
	/// A cash point step: the points to collect and the sub cash it rewards.
	/// </summary>
	public class SubcashRewardTemplate : BaseDataTemplate<Schemas.subcash_reward_t>
	{
		public SubcashRewardTemplate(Schemas.subcash_reward_t entry) : base(entry)
		{
		}

		public int targetAmount { get { return (int)entry.target_amount; } }
		public int rewardAmount { get { return (int)entry.reward_amount; } }
	}
}
