using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// The guild founding screen of an account without a guild: found one under a typed name for
	/// gold, or search a guild by its name and join it. Once in a guild, its main screen opens.
	/// </summary>
	public class DialogGuildEstablish : DialogBase
	{
		[Serializable]
		public struct GUIGuildEstablish
		{
			public UIInput guildName;
			public UILabel cost;
			public DialogGuildSearchPopup searchPopup;
		}

		public GUIGuildEstablish guiLinker;

		// A new guild starts with the first emblem; the managing popup changes it later.
		private string _emblem = DialogGuildMarkListItem.baseGuildMarkName + "01";

		void Awake()
		{
			guiLinker.searchPopup.eventSubscription += reqApplyGuild;
		}

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_guild"), gameObject);
			guiLinker.searchPopup.gameObject.SetActive(false);
			guiLinker.cost.text = L10n.toIntString(PropertyTable.getUint32("cost.guild.make.gold"));
		}

		public void gevEstablish()
		{
			Account account = Singleton<Account>.instance;
			SessionManager.instance.makeGuild(account.id, guiLinker.guildName.value.Trim(), _emblem, (result, value, retryCallback) =>
			{
				if (SessionManager.isOK(result))
				{
					account.setGold(value.gold);
					openJoinedGuild();
				}
				else
				{
					SessionManager.instance.requestErrorAction(result, retryCallback);
				}
			});
		}

		public void gevSearch()
		{
			guiLinker.searchPopup.gameObject.SetActive(true);
		}

		/// <summary>
		/// A guild that takes anyone (apply type 1, auto accept) takes the account at once; any other
		/// keeps the request for its masters.
		/// </summary>
		private void reqApplyGuild(GuildSimpleInfo guildInfo)
		{
			Account account = Singleton<Account>.instance;
			SessionManager.instance.applyGuild(account.id, guildInfo.guildId, (result, value, retryCallback) =>
			{
				if (!SessionManager.isOK(result))
				{
					SessionManager.instance.requestErrorAction(result, retryCallback);
					return;
				}

				guiLinker.searchPopup.gameObject.SetActive(false);
				if (value.applyType == 1)
				{
					openJoinedGuild();
				}
				else
				{
					account.addRequestedJoin(guildInfo);
					CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_join_requested"));
				}
			});
		}

		private void openJoinedGuild()
		{
			Singleton<Account>.instance.reqGetMyGuildInfo(() =>
			{
				DialogMenuManager.instance.openGuildMain(true);
			}, true);
		}
	}
}
