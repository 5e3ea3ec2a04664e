using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Daily rewards keyed by code, also grouped by the group number inside the code.
	/// </summary>
	[Skip]
	public class AttendanceRewardTable : DataTableByDataCode<AttendanceRewardTable, AttendanceRewardTemplate>
	{
		Dictionary<uint, List<AttendanceRewardTemplate>> _groups = new Dictionary<uint, List<AttendanceRewardTemplate>>();

		public AttendanceRewardTable(Schemas.attendance_reward_table table) : base(table.attendance_reward_template.Length)
		{
			for (int i = 0; i < table.attendance_reward_template.Length; ++i)
			{
				Schemas.attendance_reward_t entry = table.attendance_reward_template[i];
				AttendanceRewardTemplate template = new AttendanceRewardTemplate(entry);
				add(entry.attendance_reward_code, template);

				uint group = (uint)AttendanceRewardCode.getGroup(template.attendanceRewardCode);
				List<AttendanceRewardTemplate> list = null;
				if (!_groups.TryGetValue(group, out list))
				{
					list = new List<AttendanceRewardTemplate>();
					_groups.Add(group, list);
				}
				list.Add(template);
			}
			// Rows of a group are read by day, so they are kept in index order.
			foreach (List<AttendanceRewardTemplate> list in _groups.Values)
			{
				list.Sort(delegate(AttendanceRewardTemplate lhs, AttendanceRewardTemplate rhs) {
					return AttendanceRewardCode.getIndex(lhs.attendanceRewardCode).CompareTo(AttendanceRewardCode.getIndex(rhs.attendanceRewardCode));
				});
			}
		}

		/// <summary>
		/// Returns null when the group has no rows.
		/// </summary>
		public List<AttendanceRewardTemplate> getGroup(uint group)
		{
			List<AttendanceRewardTemplate> list = null;
			_groups.TryGetValue(group, out list);
			return list;
		}
	}
}
