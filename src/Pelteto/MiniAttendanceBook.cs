/*
 * Fills the smaller attendance book with the group title, descriptions, background, remaining-days
 * labels and per-day icons. It then plays the check animation on the current day's icon, as the
 * main book does.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
	public class MiniAttendanceBook : AttendanceBook
	{
		[SerializeField]
		private UILabel titleLabel;

		[SerializeField]
		private UILabel descLabel;
		
		[SerializeField]
		private UILabel subDescLabel;

		[SerializeField]
		private UILabel leftAttendanceDaysFront;

		[SerializeField]
		private UILabel leftAttendanceDays;

		[SerializeField]
		private UILabel leftAttendanceDaysBack;

		[SerializeField]
		private AttendanceIcon[] attendanceIcons;

		[SerializeField]
		private UITexture bgImage;

		[SerializeField]
		private UILabel sendRewardLabel;

		[SerializeField]
		private UILabel attendanceClearLabel;

		[SerializeField]
		private UILabel attendancePreservationLabel;

		public override void setAttendanceBook(List<AttendanceRewardTemplate> rewardTemplate, DataCode.Value rewardGroupCode, int accruedDays, bool alreadyReceived, int continuousDays, int recvDays, bool hasContinuousReward)
		{
			titleLabel.text = L10n.getDataCodeName(rewardGroupCode);
			descLabel.text = L10n.getDataCodeDesc(rewardGroupCode);
			subDescLabel.text = L10n.getDataCodeSubDesc(rewardGroupCode);

			AttendanceRewardGroupTemplate template = AttendanceRewardGroupTable.instance.getTemplate(rewardGroupCode);
			setLabels(template, accruedDays);

			// Both attendanceIcons and rewardTemplate need at least totalDays entries; a day is
			// checked up to accruedDays when already received, and only before it when not.
			for (int i = 0 ; template.totalDays > i ; ++i)
			{
				attendanceIcons[i].update(i + 1, rewardTemplate[i], alreadyReceived ? i + 1 <= accruedDays : i + 1 < accruedDays);
			}

			// Values of accruedDays outside 1 to attendanceIcons.Length skip the animation.
			if (accruedDays - 1 >= attendanceIcons.Length || accruedDays - 1 < 0)
				return;

			attendanceIcons[accruedDays - 1].playCheckAnimation();
		}

		/// <summary>
		/// The remaining and total day counts here come from the length of the icon array, not from
		/// the template's totalDays.
		/// </summary>
		private void setLabels(AttendanceRewardGroupTemplate template, int accruedDays)
		{
			bgImage.mainTexture = ResourceManager.instance.loadDialogBgTexture(template.bgImageName);

			// With 7 icons and 3 accrued days, 4 days are shown as remaining.
			int leftAttendanceDaysValue = attendanceIcons.Length - accruedDays;

			leftAttendanceDaysFront.text = L10n.getText("txt_ui_left_attendance_days_front");
			leftAttendanceDays.text = leftAttendanceDaysValue.ToString();
			leftAttendanceDaysBack.text = L10n.getText("txt_ui_left_attendance_days_back");
			
			sendRewardLabel.text = string.Format(L10n.getText("txt_msg_attendance_reward_send"), accruedDays.ToString());

			// This label is optional in the layout and is filled only when it is assigned.
			if (null != attendanceClearLabel)
				attendanceClearLabel.text = string.Format(L10n.getText("txt_ui_msg_attendance_clear_days"), attendanceIcons.Length.ToString());
			
			attendancePreservationLabel.text = L10n.getText("txt_msg_attendance_preservation");
		}
	}
}
