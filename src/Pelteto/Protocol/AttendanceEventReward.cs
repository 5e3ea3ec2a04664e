/*
 * Records a claimed attendance event reward by group and day, derives its reward code from both,
 * and tells whether the record is empty or is the group's final day.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AttendanceEventReward
	{
		public DateTime recvTime;
		public short group;
		public byte day;

		public DataCode.Value getRewardDataCode => AttendanceRewardCode.getMakeCode(group, day);
		public DateTime recvTimeUTC { get => recvTime.ToUniversalTime(); set => recvTime = value.ToLocalTime(); }

		public bool isNull()
		{
			// A zero group, a zero day or a MinValue time each count as no reward.
			if (this.recvTime == System.DateTime.MinValue || this.group == 0 || this.day == 0)
				return true;

			return false;
		}

		public bool isLastDay()
		{
			// Day 0 builds the group's own code, whose template gives totalDays. The reward is the
			// last one when day equals that total, for example day 7 of a 7-day group.
			var code = AttendanceRewardCode.getMakeCode((short)this.group, 0);
			if (this.day == (byte)BaseDataTable<AttendanceRewardGroupTable, AttendanceRewardGroupTemplate, DataCode.Value>.instance.getTemplate(code).totalDays)
				return true;

			return false;
		}
	}
}
