using System;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// The achievement menu: every achievement with its progress from the account's record; a
	/// completed one is claimed for its stat bonus.
	/// </summary>
	public class DialogAchievement : DialogBase
	{
		public GridController achievementGrid;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_achievement"), gameObject);
			reqAchievements();
		}

		private void reqAchievements()
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.getAchievements(account.id, (RequestResultCode requestResultCode, AchievementList value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}
				HashSet<DataCode.Value> cleared = new HashSet<DataCode.Value>();
				for (int i = 0; i < value.cleared.Count; i++)
				{
					cleared.Add((DataCode.Value)value.cleared[i]);
				}
				account.achieveMgr.achievementRecord = value.record;
				account.achieveMgr.initAchievements(cleared);
				updateContents();
			});
		}

		private void updateContents()
		{
			base.uiUpdate();
			achievementGrid.removeAllItem();
			foreach (KeyValuePair<DataCode.Value, AchievementInfo> pair in Singleton<Account>.instance.achieveMgr.achievementList)
			{
				achievementGrid.addItem(false).GetComponent<AchievementItem>().setData(pair.Key, pair.Value);
			}
			achievementGrid.reposition();
		}

		/// <summary>
		/// The server checks the achievement and keeps its bonus; the account adds the bonus to its
		/// record once the server agrees.
		/// </summary>
		public void clearAchievement(DataCode.Value achievementCode)
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.clearAchievement(account.id, achievementCode, (RequestResultCode requestResultCode, AchievementClearResult value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}
				account.achieveMgr.applyAchievementClear(achievementCode);
				updateContents();
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_achievement_clear"), L10n.getDataCodeName(achievementCode)), null);
			});
		}
	}
}
