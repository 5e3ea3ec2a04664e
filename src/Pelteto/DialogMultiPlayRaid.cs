/*
 * Runs the raid lobby dialog. On activation it loads the raid templates once, builds one stage
 * button per template, fills the board for the selected raid and requests the player's raid rank,
 * which updateRaidRankInfo draws when the reply arrives. selectedIndex is the shared selection: it
 * indexes both raidTemplateList and raidButtons, which setRaidButtons fills in the same order. The
 * public handlers check coins, tickets and rank info before they open shops, popups or matching.
 * gevEnter stores the chosen raid code on GameManager, and startPartyMatching later reads it back
 * to create the lobby.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	public class DialogMultiPlayRaid : DialogBase
	{
		
		public DialogMultiPlayRaid.GUIRaid guiLinker;
		
		/// <summary>
		/// Loaded on the first activation and kept for later ones, so the template order stays the
		/// same while the dialog lives.
		/// </summary>
		private List<RaidTemplate> raidTemplateList;

		/// <summary>
		/// A value of -1 means nothing has been chosen yet; initRaidTableInfo raises it to 0 once
		/// and keeps it after that, so reopening the dialog keeps the last raid selected.
		/// </summary>
		private int selectedIndex = -1;
		
		/// <summary>
		/// Runs parallel to raidTemplateList by index; raidButtonSelected toggles entry i for
		/// template i.
		/// </summary>
		private List<MultiPlayRaidStageButtonItem> raidButtons = new List<MultiPlayRaidStageButtonItem>();
		
		private GameObject shopConsumableItemsPopupObject;
		
		private ShopConsumableItemsPopup shopConsumableItemsPopup;
		
		public DialogMultiPlayRaid.dClickRaidParty eventClicked;
		
		private Color defaultRaidTicketTextColor = Color.white;

		/// <summary>
		/// The popup objects are created on first use by GUIObject.activate through the ref field
		/// and reused after that.
		/// </summary>
		private GameObject _rewardPopupObject;
		private AttendanceAndPvPReward _rewardPopup;

		private GameObject _dialogRaidRankObject;
		private DialogRaidRank _dialogRaidRank;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_raid"), base.gameObject);
			// Templates must be loaded before the next two calls, because both index
			// raidTemplateList with selectedIndex.
			this.initRaidTableInfo();
			this.setRaidButtons();
			this.updateContents();
			MonoSingleton<MultiPlayRaidManager>.instance.restoreRaidLobby();
			if (!Singleton<Account>.instance.isPlayedTutorial(TutorialCategory.raid))
			{
				this.openHelpPage(TutorialCategory.raid, 0);
			}
			this.guiLinker.raidCoin.text = L10n.toIntString<uint>(Singleton<Account>.instance._raidCoin);

			// The rank is drawn only when this request completes, so the labels may change after
			// the dialog is already visible.
			Singleton<Account>.instance.reqMyRaidRankInfo(updateRaidRankInfo);

			// The rank popup is hidden on every activation, so it never reopens by itself.
			if (_dialogRaidRankObject != null)
				_dialogRaidRankObject.SetActive(false);
		}

		private void initRaidTableInfo()
		{
			if (this.raidTemplateList == null)
			{
				this.raidTemplateList = BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getAll();
			}
			if (this.selectedIndex < 0)
			{
				this.selectedIndex = 0;
			}
		}

		private void setRaidButtons()
		{
			this.raidButtons.Clear();
			// Old items are removed first so that repeated activations do not stack duplicate
			// buttons.
			this.guiLinker.stageBtnGridCtrl.removeAllItem();
			for (int i = 0; i < this.raidTemplateList.Count; i++)
			{
				GameObject gameObject = this.guiLinker.stageBtnGridCtrl.addItem(false);
				MultiPlayRaidStageButtonItem component = gameObject.GetComponent<MultiPlayRaidStageButtonItem>();
				bool flag = i == this.selectedIndex;
				component.update(i, this.raidTemplateList[i], flag);
				component.raidButtonSelected += new Action<DataCode.Value>(this.raidButtonSelected);
				this.raidButtons.Add(component);
			}
			this.guiLinker.stageBtnGridCtrl.reposition();
		}

		private void updateContents()
		{
			base.uiUpdate();
			this.updateBoard();
		}

		private void updateBoard()
		{
			DataCode.Value raidCode = this.raidTemplateList[this.selectedIndex].raidCode;
			// The template is fetched again by its code. The board takes its boss name and
			// equipment grade from the first scene in sceneCodeList.
			RaidTemplate template = BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getTemplate(raidCode);
			DataCode.Value value = template.sceneCodeList[0];
			SceneTemplate template2 = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(value);
			this.guiLinker.raidImage.mainTexture = MonoSingleton<ResourceManager>.instance.loadRaidTexture(template.bg_texture);
			this.guiLinker.monsterName.text = L10n.getDataCodeName(template2.bossNpcCode);
			this.guiLinker.rewardDesc.text = string.Format("{0} : {1}\n{2}", L10n.getText("txt_ui_gainable_equipment"), L10n.getGainableEquipmentGrade(template2), L10n.getText("txt_msg_raid_reward"));
			this.guiLinker.desc.text = L10n.getDataCodeDesc(raidCode);
			// The description panel starts collapsed whenever the board changes; gevExplain
			// toggles it.
			this.guiLinker.descRoot.SetActive(false);
			this.guiLinker.useRaidTicketCost.text = template.ticketCount.ToString();
			this.updateRaidTicketCount();
		}

		private void updateRaidTicketCount()
		{
			int num = (int)Singleton<Account>.instance.raidTicket;
			this.guiLinker.raidTicket.text = L10n.toIntString<int>(num);
			// Zero or fewer tickets shows red, for example 0 gives red and 3 gives the default
			// white.
			this.guiLinker.raidTicket.color = ((num <= 0) ? Color.red : this.defaultRaidTicketTextColor);
		}

		private void updateRaidRankInfo()
		{
			var account = Singleton<Account>.instance;
			// Drawing is skipped while the account reports its rank info as null or due for a
			// check.
			if (account.raidRankInfoNullOrCheckTime)
				return;

			// The reply can arrive after the dialog has closed, so nothing is written to inactive
			// widgets.
			if (this.gameObject == null || !this.gameObject.activeInHierarchy)
				return;

			guiLinker.raidScore.text = L10n.toIntString<int>(account.getMyRaidRankScore);
			// The ratio is appended as argument 1 with two decimals, so 12.3456 shows as (12.35%).
			guiLinker.raidRank.text = string.Format(L10n.getText("txt_ui_guild_totalwar_rank_1") + "({1:F2}%)", account.getMyRaidRank, account.getMyRaidRankRatio);
			guiLinker.raidRankNewReward.SetActive(account.raidRankInfo.isReward);
		}

		private void startPartyMatching()
		{
			// Auto skill is turned off before each new lobby is created.
			MonoSingleton<GameManager>.instance.raidUseAutoSkill = false;
			DataCode.Value raidTableCode = MonoSingleton<GameManager>.instance.raidTableCode;
			MonoSingleton<MultiPlayRaidManager>.instance.createRaidLobby(raidTableCode);
		}

		private void raidButtonSelected(DataCode.Value raidCode)
		{
			// Every button is visited: only the one whose code matches stays toggled on. The index
			// stays -1 if no template has that code.
			int num = -1;
			for (int i = 0; i < this.raidTemplateList.Count; i++)
			{
				if (this.raidTemplateList[i].raidCode != raidCode)
				{
					this.raidButtons[i].setToggle(false);
				}
				else
				{
					this.raidButtons[i].setToggle(true);
					num = i;
				}
			}
			// An unknown code or a re-click on the current raid leaves the board unchanged.
			if (num == -1 || num == this.selectedIndex)
			{
				return;
			}
			this.selectedIndex = num;
			this.updateBoard();
		}

		public void gevManageEquipment()
		{
			Account instance = Singleton<Account>.instance;
			SupporterManager instance2 = Singleton<SupporterManager>.instance;
			MonoSingleton<DialogMenuManager>.instance.openInventory(instance.activeAvatar.dataCode, instance2.selectedNormalPartyType, InfoTabType.BagTab);
		}

		public void gevEnter()
		{
			if (!MonoSingleton<DialogMenuManager>.hasInstance())
			{
				return;
			}
			if (Singleton<Account>.instance.isMaxRaidCoin())
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_raid_maxraidcoin"), null);
				return;
			}
			// The stored code is cleared first, so a rejected attempt leaves no stale raid for
			// matching.
			MonoSingleton<GameManager>.instance.raidTableCode = DataCode.Value.Invalid;
			RaidTemplate raidTemplate = this.raidTemplateList[this.selectedIndex];
			// For example, a cost of 2 tickets with 1 owned asks whether to open the item shop
			// instead of entering.
			if (raidTemplate.ticketCount > (int)Singleton<Account>.instance.raidTicket)
			{
				MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_not_enough_raid_ticket"), delegate(MessageBoxAction actionType)
				{
					if (actionType == MessageBoxAction.Yes)
					{
						MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Item);
					}
				});
				return;
			}
			MonoSingleton<GameManager>.instance.raidTableCode = raidTemplate.raidCode;
			// startPartyMatching is passed as the action to run and reads the raidTableCode set
			// just above.
			MonoSingleton<GameManager>.instance.checkFullInvenAndRun(new Action(this.startPartyMatching));
		}

		public void gevExplain()
		{
			this.guiLinker.descRoot.SetActive(!this.guiLinker.descRoot.activeSelf);
		}

		public void gevAddRaidTicket()
		{
			ConsumableItemTemplate template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(PropertyTable.raidTicketCode);
			// For example, a max stack of 10 with 10 owned blocks the purchase.
			if (template.entry.max_stack_count <= (int)Singleton<Account>.instance.raidTicket)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_mxg_cant_buy_have_full"), null);
				return;
			}
			this.shopConsumableItemsPopup = GUIObject.activate<ShopConsumableItemsPopup>(ref this.shopConsumableItemsPopupObject, this.guiLinker.prefabConsumableItemsPopup, base.transform);
			this.shopConsumableItemsPopup.gameObject.SetActive(true);
			// updateRaidTicketCount is given both as the callback and as refreshTickCount, so the
			// ticket label follows purchases.
			this.shopConsumableItemsPopup.update(ConsumableItemType.Value.RaidTicket, 1, new Action(this.updateRaidTicketCount));
			this.shopConsumableItemsPopup.refreshTickCount = new ShopConsumableItemsPopup.dRefreshTicketCount(this.updateRaidTicketCount);
		}

		public void gevHelpTutorial_Raid()
		{
			this.openHelpPage(TutorialCategory.raid, 0);
		}

		public void gevRaidShop()
		{
			MonoSingleton<DialogMenuManager>.instance.openRaidEquipmentShop();
		}

		public void gevRaidRank()
		{
			// Without rank info the popup is not opened, and no message is shown.
			if (Singleton<Account>.instance.raidRankInfoNullOrCheckTime)
				return;

			_dialogRaidRank = GUIObject.activate<DialogRaidRank>(ref _dialogRaidRankObject, "RaidRankpopup", transform);
			_dialogRaidRank.open();
		}

		public void gevRaidRankReward()
		{
			// Claiming goes through three checks in order, each with its own message: rank info
			// present, reward pending, and the coin cap not reached.
			if (Singleton<Account>.instance.raidRankInfoNullOrCheckTime)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_raid_rank_check"), null);
				return;
			}

			if (!Singleton<Account>.instance.raidRankInfo.isReward)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_raid_rank_reward_notting"), null);
				return;
			}

			if (Singleton<Account>.instance.isMaxRaidCoin())
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_raid_maxraidcoin"), null);
				return;
			}

			// On success the reward popup is shown, the coins are added locally and the rank is
			// requested again so the new-reward marker updates. Other result codes go to
			// requestErrorAction with the retry callback.
			MonoSingleton<SessionManager>.instance.getRaidRankReward(Singleton<Account>.instance.id, delegate (RequestResultCode requestResultCode, RaidRankReward value, Action retryCallback)
			{
				if (SessionManager.isOK(requestResultCode))
				{
					_rewardPopup = GUIObject.activate<AttendanceAndPvPReward>(ref _rewardPopupObject, "AttendanceAndPvPRewardPopup", transform);
					_rewardPopup.update(value);

					Singleton<Account>.instance.increaseRaidCoin((uint)value.coin);
					Singleton<Account>.instance.reqMyRaidRankInfo(updateRaidRankInfo);
				}
				else
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
			});
		}

		/// <summary>
		/// Serializable so that Unity can store the widget references assigned to guiLinker in the
		/// scene or prefab.
		/// </summary>
		[Serializable]
		public struct GUIRaid
		{
			public GridController stageBtnGridCtrl;
			
			public UILabel raidTicket;
			
			public UITexture raidImage;
			public UILabel monsterName;
			public UILabel rewardDesc;
			public UILabel raidCoin;

			public UILabel raidScore;
			public UILabel raidRank;
			public GameObject raidRankNewReward;
			
			public GameObject descRoot;
			
			public UILabel desc;

			public UISprite useRaidTicketIcon;

			public UILabel useRaidTicketCost;
			
			public GameObject prefabConsumableItemsPopup;
		}

		public delegate void dClickRaidParty(bool setRaidParty);
	}
}
