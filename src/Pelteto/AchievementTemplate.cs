/*
 * Wraps one achievement row and exposes its code and bonus as typed values; the enum cast does no
 * range check, so an unknown bonus number gives an unnamed value.
 */
namespace Pelteto
{
	public class AchievementTemplate : BaseDataTemplate<Schemas.achievement_t>
	{
		public AchievementTemplate(Schemas.achievement_t entry) : base(entry)
		{
		}

		public DataCode.Value achievementCode { get { return (DataCode.Value)entry.achievement_code; } }
		public AchievementBonusType bonusType { get { return (AchievementBonusType)entry.bonus_type; } }
		public int bonusValue { get { return entry.bonus_value; } }
	}
}
