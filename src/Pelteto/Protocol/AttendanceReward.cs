/*
 * Records a claimed attendance reward with its type, group and day, plus optional
 * continuous-attendance progress, and derives the data codes for both rewards.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AttendanceReward
	{
		public DateTime recvTime;
		public byte type;
		public short group;
		public byte day;
		public bool hasContReward;
		public byte contRecvDay;
		public byte contCurrDay;

		public DataCode.Value getRewardDataCode => AttendanceRewardCode.getMakeCode(group, day);
		/// <summary>
		/// Continuous rewards use group 5000, keyed by contRecvDay; without one, the code is
		/// Invalid.
		/// </summary>
		public DataCode.Value getContDataCode => hasContReward ? AttendanceRewardCode.getMakeCode(5000, contRecvDay) : DataCode.Value.Invalid;
		public DateTime recvTimeUTC { get => recvTime.ToUniversalTime(); set => recvTime = value.ToLocalTime(); }
	}
}
