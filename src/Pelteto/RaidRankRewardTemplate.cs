/*
 * Wraps one raid rank reward row and adds no accessors of its own.
 */
namespace Pelteto
{
	public class RaidRankRewardTemplate : BaseDataTemplate<Schemas.raid_rank_reward_t>
	{
		public RaidRankRewardTemplate(Schemas.raid_rank_reward_t entry) : base(entry)
		{
		}
	}
}
