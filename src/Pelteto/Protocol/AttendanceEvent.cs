/*
 * Describes an attendance event window, kept as UTC start and end dates with local-time views, and
 * checks whether a given day falls inside it.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AttendanceEvent
	{
		public short group;
		public DateTime startdateUTC;
		public DateTime enddateUTC;

		public DateTime startDate { get => startdateUTC.ToLocalTime(); set => startdateUTC = value.ToUniversalTime(); }
		public DateTime endDate { get => enddateUTC.ToLocalTime(); set => enddateUTC = value.ToUniversalTime(); }

		public bool isOnEventAttendance(DateTime now)
		{
			// A bound left at MinValue makes the event inactive.
			if (this.startdateUTC == System.DateTime.MinValue || this.enddateUTC == System.DateTime.MinValue)
				return false;

			var nowDate = now.Date;
			// Compares whole local days, inclusive at both ends: with a start on the 3rd and an
			// end on the 5th, any time on the 5th still passes.
			if (nowDate.Subtract(this.startDate.Date).Ticks >= 0 && this.endDate.Date.Subtract(now.Date).Ticks >= 0)
				return true;

			return false;
		}
	}
}
