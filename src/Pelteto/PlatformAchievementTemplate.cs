namespace Pelteto
{
	/// <summary>
	/// A store achievement: its store id, the counter it watches and the value that unlocks it.
	/// </summary>
	public class PlatformAchievementTemplate : BaseDataTemplate<Schemas.platform_achievement_t>
	{
		public PlatformAchievementTemplate(Schemas.platform_achievement_t entry) : base(entry)
		{
		}

		public string platformAchievementCode { get { return entry.platform_achievement_code; } }
		public PlatformAchievementType targetType { get { return (PlatformAchievementType)entry.target_type; } }
		public uint checkValue { get { return entry.check_value; } }
	}
}
