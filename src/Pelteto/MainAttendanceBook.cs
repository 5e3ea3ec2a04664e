/*
 * Fills the main attendance book with the group title, continuous-attendance labels and slots, and
 * one icon per day of the group. It then plays the check animation on the current day's icon when
 * that day falls inside the icon array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
	public class MainAttendanceBook : AttendanceBook
	{
		[SerializeField]
		private UILabel titleLabel;

		[SerializeField]
		private UILabel continuousAttendanceLabel;

		[SerializeField]
		private UILabel continuousAttendanceDaysLabel;

		[SerializeField]
		private ContinuousAttendanceIcon[] continuousAttendanceIcons;

		[SerializeField]
		private AttendanceIcon[] attendanceIcons;

		[SerializeField]
		private UILabel attendancePreservationLabel;

		public override void setAttendanceBook(List<AttendanceRewardTemplate> rewardTemplate, DataCode.Value rewardGroupCode, int accruedDays, bool alreadyReceived, int continuousDays, int recvDays, bool hasContinuousReward)
		{
			titleLabel.text = L10n.getDataCodeName(rewardGroupCode);

			AttendanceRewardGroupTemplate template = AttendanceRewardGroupTable.instance.getTemplate(rewardGroupCode);
			setLabels(template, accruedDays, continuousDays, recvDays, hasContinuousReward);

			// Both attendanceIcons and rewardTemplate need at least totalDays entries.
			for (int i = 0 ; template.totalDays > i ; ++i)
			{
				// With accruedDays 3, days 1 to 3 are checked if today's reward was already
				// received, and only days 1 and 2 if it was not.
				attendanceIcons[i].update(i + 1, rewardTemplate[i], alreadyReceived ? i + 1 <= accruedDays : i + 1 < accruedDays);
			}

			// Values of accruedDays outside 1 to attendanceIcons.Length skip the animation.
			if (accruedDays - 1 >= attendanceIcons.Length || accruedDays - 1 < 0)
				return;

			// When today's reward is not yet received, update leaves this day unchecked, and this
			// call is what turns its mark on with the animation.
			attendanceIcons[accruedDays - 1].playCheckAnimation();
		}

		private void setLabels(AttendanceRewardGroupTemplate template, int accruedDays, int continuousDays, int recvDays, bool hasContinuousReward)
		{
			continuousAttendanceLabel.text = L10n.getText("txt_ui_continuous_attendance");
			continuousAttendanceDaysLabel.text = 
				string.Format(L10n.getText("txt_ui_attendance_accumulate_days"), continuousDays.ToString());

			// The continuous reward list must have at least as many entries as there are
			// continuous icons.
			List<AttendanceRewardTemplate> continuousAttendanceTemplateList = AttendanceRewardTable.instance.getGroup(5000u);

			for (int i = 0; i < continuousAttendanceIcons.Length; i++)
			{
				continuousAttendanceIcons[i].setInfo(continuousAttendanceTemplateList[i], continuousDays, recvDays, hasContinuousReward);
			}
		}
	}
}
