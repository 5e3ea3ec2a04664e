namespace Pelteto
{
	/// <summary>
	/// A store leaderboard id and the ranking it shows.
	/// </summary>
	public class PlatformLeaderboardTemplate : BaseDataTemplate<Schemas.platform_leaderboard_t>
	{
		public PlatformLeaderboardTemplate(Schemas.platform_leaderboard_t entry) : base(entry)
		{
		}

		public string platformLeaderboardCode { get { return entry.platform_leaderboard_code; } }
		public LeaderboardType targetType { get { return (LeaderboardType)entry.target_type; } }
	}
}
