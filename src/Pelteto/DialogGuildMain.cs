using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Main screen of the account's guild: the guild's info board, the managing popup (a child of
	/// this dialog) and the way to the guild total war lobby.
	/// </summary>
	public class DialogGuildMain : DialogBase
	{
		[Serializable]
		public struct GUIGuildMain
		{
			public GUIGuildInfoBase guildInfo;
			public DialogGuildManagingPopup managingPopup;
		}

		public GUIGuildMain guiLinker;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_guild"), gameObject);
		}

		/// <summary>
		/// Asks for the guild again; without a guild any more (left or dismissed) the dialog closes.
		/// </summary>
		public void initialize()
		{
			guiLinker.managingPopup.gameObject.SetActive(false);
			Singleton<Account>.instance.reqGetMyGuildInfo(updateContents, true);
		}

		public void gevOpenManaging()
		{
			guiLinker.managingPopup.eventClosePopup -= updateContents;
			guiLinker.managingPopup.eventClosePopup += updateContents;
			guiLinker.managingPopup.gameObject.SetActive(true);
		}

		/// <summary>
		/// Goes to the guild's hall; its square takes the lobby type and the guild channel from there.
		/// </summary>
		public void gevGuildHall()
		{
			closeDialogMenu();
			MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.GuildHall);
		}

		public void gevGuildTotalWar()
		{
			MonoSingleton<DialogMenuManager>.instance.openGuildTotalWarLobby();
		}

		/// <summary>
		/// Leaves the guild once confirmed; the guild channel and the remembered guild go with it.
		/// </summary>
		public void gevLeave()
		{
			CommonMessageBox.instance.showYesNo(L10n.getText("txt_msg_guild_leave"), (clickedType) =>
			{
				if (MessageBoxAction.Yes == clickedType)
				{
					reqLeaveGuild();
				}
			});
		}

		private void reqLeaveGuild()
		{
			Account account = Singleton<Account>.instance;
			SessionManager.instance.leaveGuild(account.id, account.guild.guildId, (result, value, retryCallback) =>
			{
				if (!SessionManager.isOK(result))
				{
					SessionManager.instance.requestErrorAction(result, retryCallback);
					return;
				}

				if (ChatManager.instance.isConnected)
					ChatManager.instance.leaveGuildChannel();
				account.resetGuild();

				AccountSettingManager accountSettingMgr = AccountSettingManager.instance;
				accountSettingMgr.setting.lastGuildId = 0;
				accountSettingMgr.setting.lastGuildName = string.Empty;
				accountSettingMgr.save(true);

				closeDialogMenu();
			});
		}

		private void updateContents()
		{
			Account account = Singleton<Account>.instance;
			if (!account.isGuildJoined())
			{
				closeDialogMenu();
				return;
			}

			base.uiUpdate();
			guiLinker.guildInfo.updateContents(account.guild.guildInfo);
		}
	}
}
