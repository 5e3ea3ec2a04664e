/*
 * Wraps one attendance reward group row, passing its total day count and its background image name
 * straight through.
 */
namespace Pelteto
{
	public class AttendanceRewardGroupTemplate : BaseDataTemplate<Schemas.attendance_reward_group_t>
	{
		public AttendanceRewardGroupTemplate(Schemas.attendance_reward_group_t entry) : base(entry)
		{
		}

		public int totalDays { get { return entry.total_days; } }
		public string bgImageName { get { return entry.bg_image_name; } }
	}
}
