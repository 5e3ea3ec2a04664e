/*
 * Turns guild events that arrive as text messages into updates of the local guild state. A message
 * is first matched against two tables of marker strings in Common. The index of the first marker
 * it contains becomes a history or non-history event type, and parseGuildGUIMessage splits the
 * comma-separated payload and sends it to an update method. Each update method acts only when the
 * account's guild is present, valid and has the message's guild id; the history-type updates also
 * fetch newer history entries. The class also stores each account's last guild attendance day in
 * Settings and looks up guild hall templates.
 */
namespace ContentHelper
{
	using System;
	using System.Collections.Generic;
	using Pelteto;
	using Pelteto.Protocol;
	using UnityEngine;
	
	public static class Guild
	{
		/// <summary>
		/// Attendance is set only once the account counts as joined. When local state says it is
		/// not joined, guild info is fetched first and attendance is set in that request's
		/// completion callback. In both paths callback goes on to reqSetGuildAttendance.
		/// </summary>
		public static void reqGetMyGuildInfoAndSetAttendance(Action callback, bool shouldLockUI)
		{
			Account account = Account.instance;
			if (!account.isGuildJoined()) {
				account.reqGetMyGuildInfo(
					delegate() {
						GameManager.instance.attendanceCheckManager.reqSetGuildAttendance(callback);
					},
					shouldLockUI
				);
			} else {
				GameManager.instance.attendanceCheckManager.reqSetGuildAttendance(callback);
			}
		}
		
		/// <summary>
		/// This is a substring test, so a marker found anywhere in message counts.
		/// </summary>
		public static bool isContainsGuildGUIMessage(string message)
		{
			int count = Common.guildGUIMessages.Length;
			for (int i = 0; i < count; ++i) {
				if (message.Contains(Common.guildGUIMessages[i])) {
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// The type is the index of the first marker found, so Common.guildGUIMessages must be
		/// ordered like the HistoryType values. For example, a message containing the marker at
		/// index 3 yields (HistoryType)3. None is returned when no marker matches.
		/// </summary>
		public static GuildHistory.HistoryType getGuildGUIMessageType(string message)
		{
			int count = Common.guildGUIMessages.Length;
			for (int i = 0; i < count; ++i) {
				if (message.Contains(Common.guildGUIMessages[i])) {
					return (GuildHistory.HistoryType)i;
				}
			}
			return GuildHistory.HistoryType.None;
		}
		
		public static bool isContainGuildGUIMessageNonHistoryType(string mesasge)
		{
			int count = Common.guildGUIMessagesNonHistoryType.Length;
			for (int i = 0; i < count; ++i) {
				if (mesasge.Contains(Common.guildGUIMessagesNonHistoryType[i])) {
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Same index-to-enum rule as getGuildGUIMessageType, but against
		/// Common.guildGUIMessagesNonHistoryType and NonHistoryType.
		/// </summary>
		public static GuildHistory.NonHistoryType getGuildMessageTypeNonHistoryType(string message)
		{
			int count = Common.guildGUIMessagesNonHistoryType.Length;
			for (int i = 0; i < count; ++i) {
				if (message.Contains(Common.guildGUIMessagesNonHistoryType[i])) {
					return (GuildHistory.NonHistoryType)i;
				}
			}
			return GuildHistory.NonHistoryType.None;
		}

		/// <summary>
		/// The payload has the guild id as its first comma-separated field. A number that fails to
		/// parse is left at 0. Every case except None and notice/introduction reads split[1], so
		/// the message needs at least two fields.
		/// </summary>
		public static void parseGuildGUIMessage(GuildHistory.HistoryType type, string message, DateTime at)
		{
			string[] split = message.Split(',');
			
			int guildId = 0;
			int.TryParse(split[0], out guildId);
			
			switch (type) {
			case GuildHistory.HistoryType.None:
				break;
			case GuildHistory.HistoryType.Join:
			case GuildHistory.HistoryType.Leave:
			case GuildHistory.HistoryType.Deport:
			case GuildHistory.HistoryType.AppointManager:
			case GuildHistory.HistoryType.AppointSubManager:
			case GuildHistory.HistoryType.ReleaseSubManager:
				{
					// Example: "12,345" gives guild 12 and target account 345.
					ulong ulongAccountId = 0uL;
					ulong.TryParse(split[1], out ulongAccountId);
					updateGuildGUIMessage(type, guildId, (AccountId)ulongAccountId, at);
				}
				break;
			// A notice or introduction takes the rest of the message after the guild id, commas
			// included.
			case GuildHistory.HistoryType.ChangeNotice:
			case GuildHistory.HistoryType.ChangeIntroduction:
				// The message must contain a comma after the guild id. For example, "12,Hi, all"
				// gives a substring starting at index 3, which is "Hi, all".
				updateGuildGUIMessage(type, guildId, message.Substring(split[0].Length + 1));
				break;
			case GuildHistory.HistoryType.ChangeEmblem:
			case GuildHistory.HistoryType.Dissolution:
				updateGuildGUIMessage(type, guildId, split[1]);
				break;
			case GuildHistory.HistoryType.upgradeGuildHallComplete:
			case GuildHistory.HistoryType.upgradeCampfireComplete:
			case GuildHistory.HistoryType.upgradeFirewoodComplete:
			case GuildHistory.HistoryType.upgradeOrbComplete:
			case GuildHistory.HistoryType.upgradeFlagComplete:
			case GuildHistory.HistoryType.upgradeWeaponHolderComplete:
			case GuildHistory.HistoryType.upgradeShopComplete:
				{
					int level = 0;
					int.TryParse(split[1], out level);
					updateGuildItemGUIMessageComplete(type, guildId, level);
				}
				break;
			}
		}

		/// <summary>
		/// The payload layouts are: start is "guild,endTime,point"; cancel is "guild,point";
		/// campfire is "guild,endTime,nickname,isBig,buffCode". A date that fails to parse becomes
		/// DateTime.MinValue.
		/// </summary>
		public static void parseGuildGUIMessage(GuildHistory.NonHistoryType type, string message)
		{
			string[] split = message.Split(',');
			
			int guildId = 0;
			int.TryParse(split[0], out guildId);
			
			switch (type) {
			case GuildHistory.NonHistoryType.upgradeGuildHallStart:
			case GuildHistory.NonHistoryType.upgradeCampfireStart:
			case GuildHistory.NonHistoryType.upgradeFirewoodStart:
			case GuildHistory.NonHistoryType.upgradeOrbStart:
			case GuildHistory.NonHistoryType.upgradeFlagStart:
			case GuildHistory.NonHistoryType.upgradeWeaponHolderStart:
			case GuildHistory.NonHistoryType.upgradeShopStart:
				{
					DateTime endTimeUTC = DateTime.MinValue;
					DateTime.TryParse(split[1], out endTimeUTC);

					long point = 0;
					long.TryParse(split[2], out point);

					updateGuildItemGUIMessageStart(type, guildId, endTimeUTC, point);
				}
				break;
			case GuildHistory.NonHistoryType.upgradeGuildHallCancel:
			case GuildHistory.NonHistoryType.upgradeCampfireCancel:
			case GuildHistory.NonHistoryType.upgradeFirewoodCancel:
			case GuildHistory.NonHistoryType.upgradeOrbCancel:
			case GuildHistory.NonHistoryType.upgradeFlagCancel:
			case GuildHistory.NonHistoryType.upgradeWeaponHolderCancel:
			case GuildHistory.NonHistoryType.upgradeShopCancel:
				{
					long point = 0;
					long.TryParse(split[1], out point);
					
					updateGuildItemGUIMessageCancel(type, guildId, point);
				}
				break;
			case GuildHistory.NonHistoryType.makeGuildCampfire:
				{
					DateTime endTimeUTC = DateTime.MinValue;
					DateTime.TryParse(split[1], out endTimeUTC);
					
					string nickname = split[2];
					
					byte isBig = 0;
					byte.TryParse(split[3], out isBig);
					
					int buffCode = 0;
					int.TryParse(split[4], out buffCode);
					
					updateGuildCampfireGUIMessage(guildId, endTimeUTC, nickname, isBig, buffCode);
				}
				break;
			// No guild id check is made here. Only the second field is shown, so any later commas
			// cut the text.
			case GuildHistory.NonHistoryType.showGuildCampfireMsg:
				ChatManager.instance.addBonfireMessage(split[1], true);
				break;
			}
		}
		
		/// <summary>
		/// Local histories are sorted in place, newest regtime first, and the newest entry's idx is
		/// sent as the starting point. With no local history the idx is 0.
		/// </summary>
		public static void reqGetGuildHistoryPartly()
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			
			List<GuildHistory> histories = guild.guildHistories;
			
			long historyIdx = 0;
			if (null != histories && 0 < histories.Count) {
				histories.Sort(
					delegate(GuildHistory lhs, GuildHistory rhs) {
						return rhs.regtime.CompareTo(lhs.regtime);
					}
				);
				
				historyIdx = histories[0].idx;
			}
			
			SessionManager.instance.getGuildHistory(account.id, guild.guildId, historyIdx, 
				delegate(RequestResultCode result, GuildHistoryResult value, Action retryCallback) {
					if (SessionManager.isOK(result)) {
						// Membership is checked again when the reply arrives, because a Leave or
						// Dissolution handled while the request was pending resets the guild.
						if (Account.instance.isGuildJoined()) {
							Account.instance.guild.addGuildHistory(value.history);
						}
					} else {
						// The retry callback from the session is passed on so that the error
						// handling can repeat the request.
						SessionManager.instance.requestErrorAction(result, retryCallback, null);
					}
				}
			);
		}

		/// <summary>
		/// The stored map is reloaded, the current account's entry is replaced, and all entries are
		/// rewritten as "id,date" pairs joined by ';'. For two accounts that gives "1,d1;2,d2". The
		/// id and date text must contain neither ',' nor ';' and must read back through
		/// getGuildAttendance. Leaving a guild passes DateTime.MinValue to overwrite the day.
		/// </summary>
		public static void setGuildAttendance(DateTime attendanceDay)
		{
			Dictionary<AccountId, DateTime> guildAttendances = getGuildAttendance();

			if (guildAttendances == null)
				guildAttendances = new Dictionary<AccountId, DateTime>(new AccountIdComparer());

			AccountId accountId = Account.instance.id;
			guildAttendances[accountId] = attendanceDay;

			string attendanceDaysStoring = string.Empty;
			Dictionary<AccountId, DateTime>.Enumerator iter = guildAttendances.GetEnumerator();
			while (iter.MoveNext()){
				AccountId id = iter.Current.Key;
				DateTime date = iter.Current.Value;

				if (string.IsNullOrEmpty(attendanceDaysStoring)){
					attendanceDaysStoring = string.Format("{0},{1}", id, DateTimeUtil.toString(date));
				} else {
					attendanceDaysStoring = string.Format("{0};{1},{2}", attendanceDaysStoring, id, DateTimeUtil.toString(date));
				}
			}

			Settings.setGuildAttendancedDay(attendanceDaysStoring);
		}

		/// <summary>
		/// Returns false only when the current account's stored day is today according to
		/// DateTimeUtil.isToDay. With no stored entry, DateTime.MinValue is tested.
		/// </summary>
		public static bool shouldGuildAttendance()
		{
			Dictionary<AccountId, DateTime> guildAttendances = getGuildAttendance();
			DateTime attendanceDay = DateTime.MinValue;
			AccountId accountId = Account.instance.id;
			if (guildAttendances != null && guildAttendances.ContainsKey(accountId)) {
				attendanceDay = guildAttendances[accountId];
			}

			if (DateTimeUtil.isToDay(attendanceDay))
				return false;
			return true;
		}

		/// <summary>
		/// Returns null when nothing is stored. Each entry must be "id,date" with a numeric id, and
		/// duplicate ids would make Add throw.
		/// </summary>
		private static Dictionary<AccountId, DateTime> getGuildAttendance()
		{
			string attendanceDaysStoring = Settings.getGuildAttendancedDay();

			if (string.IsNullOrEmpty(attendanceDaysStoring))
				return null;

			string[] attendanceDays = attendanceDaysStoring.Split(';');
			Dictionary<AccountId, DateTime> guildAttendances = new Dictionary<AccountId, DateTime>(new AccountIdComparer());

			for (int i = 0; i < attendanceDays.Length; i++) {
				string[] accountIdDateTimeNVP = attendanceDays[i].Split(',');
				guildAttendances.Add((AccountId)Convert.ToUInt64(accountIdDateTimeNVP[0]), DateTimeUtil.toDateTime(accountIdDateTimeNVP[1]));
			}

			return guildAttendances;
		}

		/// <summary>
		/// Three checks can drop the event: the guild must match, the member info must exist, and
		/// the event time must not be earlier than the member's reg_date. History is refreshed only
		/// after all three pass.
		/// </summary>
		private static void updateGuildGUIMessage(GuildHistory.HistoryType type, int guildId, AccountId targetAccountId, DateTime at)
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			if (null == guild || !guild.isValid || guild.guildId != guildId) {
				return;
			}
			
			GuildMemberInfo member = account.getGuildMemberInfo(type, targetAccountId);
			if (null == member) {
				return;
			}
			
			if (at < member.reg_date) {
				return;
			}

			reqGetGuildHistoryPartly();
			switch (type) {
			case GuildHistory.HistoryType.Join:
				account.addToGuildMember(member);
				break;
			case GuildHistory.HistoryType.Leave:
			case GuildHistory.HistoryType.Deport:
				account.removeFromGuildMember(targetAccountId);
				// When the local player is the one removed, the chat text is formatted before
				// resetGuild, while account.guild still holds the old guild name.
				if (targetAccountId == account.id) {
					closeGuildMenus();
					
					ChatManager chatManager = ChatManager.instance;
					chatManager.leaveGuildChannel();
					string text = string.Format(L10n.getText("txt_msg_guild_chat_deport_1"), account.guild.guildInfo.guildName);
					chatManager.addSystemMessage(text, true);
					
					account.resetGuild();
					setGuildAttendance(DateTime.MinValue);
					
					// With an open dialog these returns end the method early, leaving the player
					// inside the guild hall or skipping the isGuildExist call.
					if(SquareManager.hasInstance()) {
						SquareManager.instance.setForceLocalPlayerGuildInfo(string.Empty, string.Empty);
					
						if (SquareManager.instance.isGuildHall) {
							if (DialogBaseOrderController.instance.hasOpenedDialog()) {
								return;
							}
							SquareManager.instance.guildHallItemController.exitGuildHall();
						}
						else {
							DialogBaseOrderController dialogBaseOrderController = DialogBaseOrderController.instance;
							if (dialogBaseOrderController.hasOpenedDialog()) {
								return;
							}
							account.isGuildExist(null);
						}
					}
				}
				break;
			case GuildHistory.HistoryType.AppointManager:
				guild.delegateGuildManager(DialogGuildManagingPopup.DelegationType.Manager, targetAccountId, string.Empty);
				break;
			case GuildHistory.HistoryType.AppointSubManager:
				guild.delegateGuildManager(DialogGuildManagingPopup.DelegationType.SubManager, targetAccountId, string.Empty);
				break;
			case GuildHistory.HistoryType.ReleaseSubManager:
				// Whether the local account is sub-manager is read before the delegation clears
				// the role to AccountId.invalid. A local sub-manager gets only the managing popup
				// closed.
				if (account.isGuildSubManager) {
					closeManagePopupOrMainDialog(false);
				}
				guild.delegateGuildManager(DialogGuildManagingPopup.DelegationType.SubManager, AccountId.invalid, string.Empty);
				break;
			}
		}
		
		/// <summary>
		/// Handles events that carry text: notice, introduction, emblem and dissolution.
		/// Dissolution repeats the local-player leave steps of the other overload, but with the
		/// dissolution message.
		/// </summary>
		private static void updateGuildGUIMessage(GuildHistory.HistoryType type, int guildId, string contents)
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			if (null == guild || !guild.isValid || guild.guildId != guildId) {
				return;
			}

			reqGetGuildHistoryPartly();
			switch (type) {
			case GuildHistory.HistoryType.ChangeNotice:
				guild.changeNotice(contents);
				break;
			case GuildHistory.HistoryType.ChangeIntroduction:
				guild.changeIntroduction(contents);
				break;
			case GuildHistory.HistoryType.ChangeEmblem:
				guild.setGuildMark(contents);
				break;
			case GuildHistory.HistoryType.Dissolution:
				closeGuildMenus();

				ChatManager chatManager = ChatManager.instance;
				chatManager.leaveGuildChannel();
				string text = string.Format(L10n.getText("txt_msg_guild_chat_dissolution_1"), account.guild.guildInfo.guildName);
				chatManager.addSystemMessage(text, true);

				account.resetGuild();
				setGuildAttendance(DateTime.MinValue);

				if(SquareManager.hasInstance()) {
					SquareManager.instance.setForceLocalPlayerGuildInfo(string.Empty, string.Empty);

					if (SquareManager.instance.isGuildHall) {
						if (DialogBaseOrderController.instance.hasOpenedDialog()) {
							return;
						}
						SquareManager.instance.guildHallItemController.exitGuildHall();
					}
					else {
						DialogBaseOrderController dialogBaseOrderController = DialogBaseOrderController.instance;
						if (dialogBaseOrderController.hasOpenedDialog()) {
							return;
						}
						account.isGuildExist(null);
					}
				}
				break;
			}
		}
		
		/// <summary>
		/// Finishes a guild item upgrade at level after the usual guild check and a history
		/// refresh.
		/// </summary>
		public static void updateGuildItemGUIMessageComplete(GuildHistory.HistoryType type, int guildId, int level)
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			if (null == guild || !guild.isValid || guild.guildId != guildId) {
				return;
			}

			reqGetGuildHistoryPartly();
			guild.upgradeGuildItemComplete(type, level);
		}
		
		/// <summary>
		/// Unlike the completion path, starting an upgrade does not refresh history.
		/// </summary>
		public static void updateGuildItemGUIMessageStart(GuildHistory.NonHistoryType type, int guildId, DateTime endtimeUTC, long point)
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			if (null == guild || !guild.isValid || guild.guildId != guildId) {
				return;
			}
			
			guild.upgradeGuildItemStart(type, endtimeUTC, point);
		}
		
		public static void updateGuildItemGUIMessageCancel(GuildHistory.NonHistoryType type, int guildId, long point)
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			if (null == guild || !guild.isValid || guild.guildId != guildId) {
				return;
			}
			
			guild.upgradeGuildItemCancel(type, point);
		}

		/// <summary>
		/// The campfire data from the message is copied into a new GuildCampfireInfo and handed to
		/// the guild.
		/// </summary>
		public static void updateGuildCampfireGUIMessage(int guildId, DateTime endTimeUTC, string nickName, byte isBig, int buffCode)
		{
			Account account = Account.instance;
			Pelteto.Guild guild = account.guild;
			if (null == guild || !guild.isValid || guild.guildId != guildId) {
				return;
			}
			
			GuildCampfireInfo campfireInfo = new GuildCampfireInfo();
			campfireInfo.nickname = nickName;
			campfireInfo.buffCode = buffCode;
			campfireInfo.isBig = isBig;
			campfireInfo.endTimeUTC = endTimeUTC;
			guild.makeGuildCampfire(campfireInfo);
		}
		
		/// <summary>
		/// Does nothing unless GuildMain is the current menu and its dialog exists. When both is
		/// true the whole dialog is closed; otherwise only a DialogGuildManagingPopup child is
		/// closed, if one exists.
		/// </summary>
		public static void closeManagePopupOrMainDialog(bool both)
		{
			if (DialogMenuManager.instance.currnetMenu != SceneSubType.GuildMain) {
				return;
			}
			
			DialogBase dialog = DialogMenuManager.instance.getDialogBase(SceneSubType.GuildMain);
			if (null == dialog)
				return;
			
			if (both) {
				dialog.closeDialogMenu();
			}
			else {
				DialogGuildManagingPopup manageOnlyDialog = dialog.GetComponentInChildren<DialogGuildManagingPopup>();
				if (null == manageOnlyDialog) {
					return;
				}
				
				manageOnlyDialog.gevClose();
			}
		}
		
		public static void closeGuildMenus()
		{
			DialogBaseOrderController dialogBaseOrderController = DialogBaseOrderController.instance;
			dialogBaseOrderController.removeDialog(SceneSubType.GuildMain);
			dialogBaseOrderController.removeDialog(SceneSubType.GuildTotalWarLobby);
			dialogBaseOrderController.removeDialog(SceneSubType.GuildTotalWarEditParty);
		}

		/// <summary>
		/// The template code is built from the item type, the level and 0 in the third argument.
		/// </summary>
		public static GuildHallTemplate getGuildHallTemplate(GuildHallItemType objectType, int level)
		{
			DataCode.Value code = GuildHallCode.makeCode(objectType, level, 0);
			return BaseDataTable<GuildHallTable, GuildHallTemplate, DataCode.Value>.instance.getTemplate(code);
		}

		public static int getGuildMaxUserCount(int level)
		{
			GuildHallTemplate template = getGuildHallTemplate(GuildHallItemType.GuildHall, level);
			
			// The maximum member count for a guild hall level is the buff1Value of that level's
			// GuildHall template.
			int userCount = (int)template.buff1Value;
			return userCount;
		}
	}
}
