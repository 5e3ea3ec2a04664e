/*
 * Base for attendance books; the virtual setter does nothing here, and subclasses override it to
 * fill their own layout.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
	public class AttendanceBook : MonoBehaviour
	{
		public virtual void setAttendanceBook(List<AttendanceRewardTemplate> rewardTemplate, DataCode.Value rewardGroupCode, int accruedDays, bool alreadyReceived, int continuousDays, int recvDays, bool hasContinuousReward)
		{
		}
	}
}
