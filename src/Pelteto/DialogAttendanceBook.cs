using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// The attendance book: the days of the account's attendance group with their rewards, the days
	/// attended checked, from the last attendance record the server sent.
	/// </summary>
	public class DialogAttendanceBook : DialogBase
	{
		public MainAttendanceBook mainAttendanceBook;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_attendance"), gameObject);
			base.uiUpdate();

			Account account = Singleton<Account>.instance;
			account.attendanceMenuChecked();
			AttendanceReward record = account.getLastAttendanceRecord();
			List<AttendanceRewardTemplate> rewards = AttendanceRewardTable.instance.getGroup((uint)record.group);
			bool alreadyReceived = TimeManager.dateDiffWithServerTime(record.recvTime) == 0;
			mainAttendanceBook.setAttendanceBook(rewards, AttendanceRewardCode.getMakeCode(record.group, 0), record.day, alreadyReceived, record.contCurrDay, record.contRecvDay, record.hasContReward);
		}
	}
}
