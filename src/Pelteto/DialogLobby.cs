using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// The lobby's menu bar: new marks for chat, roulette and event quests, the parent of the
	/// invitation mark, and the contents popup of a bought level-up or adventure package. It is
	/// reachable through instance while the lobby is loaded.
	/// </summary>
	public class DialogLobby : MonoBehaviour
	{
		[Serializable]
		public struct GUILobby
		{
			public GameObject chatNew;
			public GameObject rouletteNew;
			public GameObject eventQuestNew;
			public GameObject googleLogoutButton;
			public GameObject packagePopup;
			public UILabel packageTitle;
			public GridController packageGrid;
		}

		static public DialogLobby instance { get; private set; }

		public GUILobby guiLinker;
		public Transform invitationParent;

		private GameObject _eventQuestObject;

		private void Awake()
		{
			instance = this;
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		public void updateChat()
		{
			guiLinker.chatNew.SetActive(ChatManager.instance.hasNewWhisper);
		}

		public void updateRouletteNewFlag(bool isNew)
		{
			guiLinker.rouletteNew.SetActive(isNew);
		}

		/// <summary>
		/// The mark shows while any personal event quest is cleared and waits for its reward.
		/// </summary>
		public void checkEventQuest()
		{
			Singleton<Account>.instance.questMgr.reqEventQuest(true, () => {
				bool hasReward = false;
				List<EventQuestInfo> list = Singleton<Account>.instance.questMgr.eventQuest.personal_list;
				for (int i = 0; i < list.Count; i++)
				{
					hasReward |= 1 == list[i].is_cleared;
				}
				guiLinker.eventQuestNew.SetActive(hasReward);
			});
		}

		/// <summary>
		/// The event quest button: the event quest popup, loaded under the lobby menu the first time.
		/// </summary>
		public void gevEventQuest()
		{
			GUIObject.activate<DialogEventQuestPopup>(ref _eventQuestObject, "DialogEventQuestPopup", transform).openEventQuestPopup();
		}

		public void googleLoggedOut()
		{
			guiLinker.googleLogoutButton.SetActive(false);
		}

		public void openLevelupPackage()
		{
			openPackage(PropertyTable.levelupPackage);
		}

		public void openAdventurePackage()
		{
			openPackage(PropertyTable.adventurePackage);
		}

		public void gevClosePackage()
		{
			guiLinker.packagePopup.SetActive(false);
		}

		/// <summary>
		/// The package group is the low 24 bits of the shop item's target code, as the purchase
		/// reads it.
		/// </summary>
		private void openPackage(DataCode.Value shopItemCode)
		{
			ShopItemTemplate shopItem = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
			int group = (int)(shopItem.targetItemCode & (DataCode.Value)16777215u);

			guiLinker.packageTitle.text = L10n.getDataCodeName(shopItemCode);
			guiLinker.packageGrid.removeAllItem();
			List<PackageTemplate> all = BaseDataTable<PackageTable, PackageTemplate, DataCode.Value>.instance.getAll();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].group != group)
				{
					continue;
				}
				GameObject go = guiLinker.packageGrid.addItem(false);
				go.GetComponent<DialogPostRewardItem>().setData((DataCode.Value)all[i].entry.package_item_code, (int)all[i].packageItemCount, true);
			}
			guiLinker.packageGrid.reposition();
			guiLinker.packagePopup.SetActive(true);
		}
	}
}
