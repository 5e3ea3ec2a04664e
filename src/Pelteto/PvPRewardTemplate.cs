namespace Pelteto
{
	/// <summary>
	/// Reward of one PvP league grade; its name is the league's name.
	/// </summary>
	public class PvPRewardTemplate : BaseDataTemplate<Schemas.pvp_reward_t>
	{
		public PvPRewardTemplate(Schemas.pvp_reward_t entry) : base(entry)
		{
		}

		public DataCode.Value pvpRewardCode { get { return (DataCode.Value)entry.pvp_reward_code; } }
		public int grade { get { return entry.grade; } }
		public int rewardType { get { return entry.reward_type; } }
	}
}
