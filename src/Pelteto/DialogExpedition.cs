using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// List of the account's running expeditions: region, avatar and time left, or done. The
	/// register button hands over to eventClicked, which DialogMenuManager points at the register
	/// screen.
	/// </summary>
	public class DialogExpedition : DialogBase
	{
		[Serializable]
		public struct GUIExpedition
		{
			public GridController gridCtrl;
			public UIScrollView scrollView;
			public DialogExpeditionReward reward;
		}

		public GUIExpedition guiLinker;

		public Action eventClicked;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_title_expedition"), gameObject);
			// Opened after a register too, whose starts are on the server only: the list is asked for again.
			Singleton<Account>.instance.reqExpeditionInfo(updateContents);
		}

		public override void backFromOtherDialogMenu()
		{
			base.backFromOtherDialogMenu();
			Singleton<Account>.instance.reqExpeditionInfo(updateContents);
		}

		public void gevRegister()
		{
			if (null != eventClicked)
			{
				eventClicked();
			}
		}

		/// <summary>
		/// A row's receive button: the expedition at that row, once its time is over, is cleared on the
		/// server; its reward is shown and the list asked for again.
		/// </summary>
		public void gevReceive(int index)
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.clearExpedition(account.id, account.expeditions[index].expeditionKey, (result, value, retryCallback) =>
			{
				if (!SessionManager.isOK(result))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback);
					return;
				}
				account.increaseGold(value.gold);
				guiLinker.reward.show(value);
				account.reqExpeditionInfo(updateContents);
			});
		}

		/// <summary>
		/// A row's event buttons: the battle event of that slot of the expedition at that row, its battle info opened.
		/// </summary>
		public void gevEvent1(int index)
		{
			openEvent(index, 1);
		}

		public void gevEvent2(int index)
		{
			openEvent(index, 2);
		}

		public void gevEvent3(int index)
		{
			openEvent(index, 3);
		}

		private void openEvent(int index, sbyte eventNumber)
		{
			MonoSingleton<DialogMenuManager>.instance.openExpeditionBattleInfo(Singleton<Account>.instance.expeditions[index], eventNumber);
		}

		/// <summary>
		/// Rows are found by child name: "Name", "Avatar" and "Time" labels in the row prefab.
		/// </summary>
		private void updateContents()
		{
			base.uiUpdate();

			Account account = Singleton<Account>.instance;
			guiLinker.gridCtrl.removeAllItem();
			for (int i = 0; i < account.expeditions.Count; i++)
			{
				Expedition expedition = account.expeditions[i];
				GameObject row = guiLinker.gridCtrl.addItem(false);
				setLabel(row, "Name", L10n.getDataCodeName(expedition.expeditionDataCode));
				Avatar avatar = account.findAvatarFromID(expedition.avatarId);
				Supporter supporter = account.getSupporter(expedition.npcDataCode);
				setLabel(row, "Avatar", null != avatar ? avatar.name : null != supporter ? supporter.name : string.Empty);

				TimeSpan rest = expedition.endTimeUTC - TimeManager.serverTimeUTC;
				setLabel(row, "Time", 0 >= rest.TotalSeconds ? L10n.getText("txt_ui_complete")
					: string.Format("{0:D2}:{1:D2}:{2:D2}", (int)rest.TotalHours, rest.Minutes, rest.Seconds));
			}
			guiLinker.gridCtrl.reposition();
			guiLinker.scrollView.ResetPosition();
		}

		private void setLabel(GameObject row, string childName, string text)
		{
			GameObject child = guiLinker.gridCtrl.getChildObjectInItem(row, childName);
			if (null != child)
			{
				child.GetComponent<UILabel>().text = text;
			}
		}
	}
}
