using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// One row per attendance group, keyed by the group's code with day 0.
	/// </summary>
	[Skip]
	public class AttendanceRewardGroupTable : DataTableByDataCode<AttendanceRewardGroupTable, AttendanceRewardGroupTemplate>
	{
		public AttendanceRewardGroupTable(Schemas.attendance_reward_group_table table) : base(table.attendance_reward_group_template.Length)
		{
			for (int i = 0; i < table.attendance_reward_group_template.Length; ++i)
			{
				Schemas.attendance_reward_group_t entry = table.attendance_reward_group_template[i];
				add(entry.attendance_reward_group_code, new AttendanceRewardGroupTemplate(entry));
			}
		}
	}
}
