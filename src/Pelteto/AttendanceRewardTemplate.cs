/*
 * Wraps one attendance reward row: its own code and item code are cast to DataCode.Value, and the
 * unsigned item count is passed through unchanged.
 */
namespace Pelteto
{
	public class AttendanceRewardTemplate : BaseDataTemplate<Schemas.attendance_reward_t>
	{
		public AttendanceRewardTemplate(Schemas.attendance_reward_t entry) : base(entry)
		{
		}

		public DataCode.Value attendanceRewardCode { get { return (DataCode.Value)entry.attendance_reward_code; } }
		public DataCode.Value itemCode { get { return (DataCode.Value)entry.item_code; } }
		public uint itemCount { get { return entry.item_count; } }
	}
}
