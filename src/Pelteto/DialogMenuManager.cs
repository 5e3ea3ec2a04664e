/*
 * Opens and caches the lobby's dialog menus, each chosen by a SceneSubType. A subtype is mapped to
 * a GUI prefab name, loaded and instantiated under menuTransform the first time it is requested,
 * and then kept in dicSubDialogs so later requests only reactivate and reopen it. The public open
 * methods go through openSubDialog and then configure the dialog it returns.
 * openDialogMenuInGameScene rebuilds a chain of menus for a requested subtype, parents first.
 * setCurrentMenu records the current and previous menu and uses them, together with the stage type
 * stored by openWorldMap, to show or hide the invitation mark and place the buff icon list.
 */
namespace Pelteto
{
	using System.Collections.Generic;
	using UnityEngine;

	public class DialogMenuManager : MonoSingleton<DialogMenuManager>
	{
		/// <summary>
		/// Parent for every instantiated dialog and for the settings popup.
		/// </summary>
		public Transform menuTransform;
		public DialogGameInfoUI gameInfoUI;
		public DialogShop dialogShop;
		public DialogSalesPopup dialogSalesPopup;
		public DialogCostume dialogCostume;
		// Set in one scene (a stage's result) and read when the next one loads, so it outlives the scene's manager.
		private static SceneSubType _nextMenu;
		private SceneSubType _currentMenu;
		private SceneSubType _prevMenu;
		private GameObject _settingsObject;
		public SettingsController settingsController;
		private StageType.Value _stageType;
		/// <summary>
		/// Holds one dialog per subtype, compared through SceneSubTypeComparer. getSubDialog fills
		/// it, so each prefab is instantiated only on the first open of its subtype.
		/// </summary>
		private Dictionary<SceneSubType, DialogBase> dicSubDialogs = new Dictionary<SceneSubType, DialogBase>(new SceneSubTypeComparer());

		public SceneSubType nextMenu
		{
			get
			{
				return _nextMenu;
			}
		}

		public SceneSubType currnetMenu
		{
			get
			{
				return _currentMenu;
			}
		}

		public SceneSubType prevMenu
		{
			get
			{
				return _prevMenu;
			}
		}

		/// <summary>
		/// The lobby audio and the UI sound effects for the active avatar's player template are set
		/// up before any menu opens.
		/// </summary>
		public void openDialogMenuInGameScene(SceneSubType type)
		{
			MonoSingleton<AudioManager>.instance.stopAmbientSounds();
			AudioManager.playBgm("BGMs_Lobby_001");
			MonoSingleton<ResourceManager>.instance.loadSfxForUI(Singleton<Account>.instance.activeAvatar.playerTemplate);

			// When the order controller reports this menu as already opened, the controller is
			// cleared before the menus below are opened again.
			if (Singleton<DialogBaseOrderController>.instance.hadOpenedMenu(type)) {
				Singleton<DialogBaseOrderController>.instance.clear();
			}

			// Each case opens the menus that lead to the target in order, parents first. For
			// example, TowerMenu opens BattleMenu, then FiveTowerMenu, then the tower at index 0.
			switch (type) {
				case SceneSubType.WorldMapMenu:
					openWorldMap(StageType.Value.Mission);
					break;

				case SceneSubType.DailyWorldMapMenu:
					openBattleMenu();
					openDailyDungeonsMenu();
					openWorldMap(StageType.Value.DailyDungeon);
					break;

				case SceneSubType.RaidPartyMatchingMenu:
					openBattleMenu();
					openRaid();
					MonoSingleton<MultiPlayRaidManager>.instance.restoreRaidLobby();
					break;

				case SceneSubType.InventoryMenu:
					// The world map opens for the stage type SceneManager currently holds, and the
					// bag tab of the inventory opens after it.
					openWorldMap(MonoSingleton<SceneManager>.instance.currentStageType);
					openInventory(Singleton<Account>.instance.activeAvatar.dataCode, Singleton<SupporterManager>.instance.selectedNormalPartyType, InfoTabType.BagTab);
					break;

				case SceneSubType.TowerMenu:
					openBattleMenu();
					openFiveTowerMenu();
					openTowerMenu(0);
					break;

				case SceneSubType.FiveTowerMenu:
					openBattleMenu();
					openFiveTowerMenu();
					break;

				case SceneSubType.ExpeditionMenu:
					openBattleMenu();
					openExpeditionList();
					break;

				case SceneSubType.RaidMenu:
					openBattleMenu();
					openRaid();
					break;

				case SceneSubType.ShopMenu:
					openBattleMenu();
					// The item shop opens after BattleMenu and RaidMenu.
					openRaid();
					openShopMenu(ShopCategory.Item);
					break;

				case SceneSubType.PvPMenu:
					openBattleMenu();
					openPvPMenu();
					break;

				case SceneSubType.JobChangeMenu:
					openInventory(Singleton<Account>.instance.activeAvatar.dataCode, Singleton<SupporterManager>.instance.selectedNormalPartyType, InfoTabType.InfoTab);
					openJobChange();
					break;

				case SceneSubType.TotalWarLobby:
					openBattleMenu();
					openTotalWarLobby();
					break;

				case SceneSubType.GuildTotalWarLobby:
					// Without a guild, the scene changes back to Lobby with no sub menu, and
					// nothing opens here.
					if (Singleton<Account>.instance.isGuildJoined()) {
						openGuildMain(false);
						openGuildTotalWarLobby();
					} else {
						MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.Lobby, SceneSubType.None, null, true);
					}
					break;

				// None opens nothing, and a subtype with no case also falls through without
				// opening anything.
				case SceneSubType.None:
					break;
			}
		}

		public void setNextMenu(SceneSubType type)
		{
			_nextMenu = type;
		}

		public void setCurrentMenu(SceneSubType type)
		{
			// The old value is copied before the overwrite, so prevMenu is the menu from the call
			// before. Two calls with the same type leave both fields equal.
			_prevMenu = _currentMenu;
			_currentMenu = type;

			// The invitation mark shows in the square when no menu is open, and in the fishing,
			// world map, daily world map, daily dungeons and battle menus. Every other menu hides
			// it.
			if ((_currentMenu == SceneSubType.None && MonoSingleton<SceneManager>.instance.isSquare)
				|| _currentMenu == SceneSubType.FishingMenu
				|| _currentMenu == SceneSubType.WorldMapMenu
				|| _currentMenu == SceneSubType.DailyWorldMapMenu
				|| _currentMenu == SceneSubType.DailyDungeonsMenu
				|| _currentMenu == SceneSubType.BattleMenu) {
				InvitationMark.showMark();
			} else {
				InvitationMark.hideMark(false);
			}

			if (MonoSingleton<BuffIconListInLobby>.hasInstance()) {
				if (_currentMenu == SceneSubType.None && MonoSingleton<SceneManager>.instance.isSquare) {
					MonoSingleton<BuffIconListInLobby>.instance.showList(BuffIconListPosition.Lobby);
				} else if (_currentMenu == SceneSubType.WorldMapMenu) {
					// The world map gives the buff list's parent a UIPanel with depth 130 and
					// sortingOrder 1, and then turns the object off and on again.
					UIPanel panel = MonoSingleton<BuffIconListInLobby>.instance.getParentObject().AddComponent<UIPanel>();
					panel.depth = 130;
					panel.sortingOrder = 1;
					panel.gameObject.SetActive(false);
					panel.gameObject.SetActive(true);

					// _stageType is the value from the last openWorldMap call. A value of 0 or
					// ExpeditionBattle uses the WorldMap position, DailyDungeon aligns left, and
					// any other stage type calls no showList here.
					if (_stageType == 0 || _stageType == StageType.Value.ExpeditionBattle) {
						MonoSingleton<BuffIconListInLobby>.instance.showList(BuffIconListPosition.WorldMap);
					} else if (_stageType == StageType.Value.DailyDungeon) {
						MonoSingleton<BuffIconListInLobby>.instance.showList(BuffIconListPosition.AlignLeft);
					}
				} else if (_currentMenu == SceneSubType.DailyDungeonsMenu || _currentMenu == SceneSubType.BattleMenu) {
					// Daily dungeons and the battle menu use the same panel setup, but with
					// sortingOrder 2 and the list aligned left.
					UIPanel panel = MonoSingleton<BuffIconListInLobby>.instance.getParentObject().AddComponent<UIPanel>();
					panel.depth = 130;
					panel.sortingOrder = 2;
					panel.gameObject.SetActive(false);
					panel.gameObject.SetActive(true);
					MonoSingleton<BuffIconListInLobby>.instance.showList(BuffIconListPosition.AlignLeft);
				} else {
					MonoSingleton<BuffIconListInLobby>.instance.hideList();
				}
			}
		}

		public void revertPartyInfo()
		{
			// Forwards only when the current menu's dialog exists. A menu that was never opened,
			// including None, does nothing.
			if (dicSubDialogs.ContainsKey(_currentMenu)) {
				dicSubDialogs[_currentMenu].revertPartyInfo();
			}
		}

		public void openInventory(DataCode.Value avatarCode, PartyType partyType, InfoTabType tabType = InfoTabType.BagTab)
		{
			// The result is cast with as, so a failed load or a prefab with a different dialog
			// type gives null here. The calls below assume a DialogEquipment.
			DialogEquipment dialog = openSubDialog(SceneSubType.InventoryMenu) as DialogEquipment;
			dialog.setInventoryMenu(avatarCode, partyType, tabType);
			// Pointing the dialog's callbacks back at this manager means its buttons open the job
			// change, skill and supporter menus through the same cache.
			dialog.openJobChange = openJobChange;
			dialog.openSkill = openSkill;
			dialog.openSupporter = openSupporter;
		}

		public void openSupporterInfo(DataCode.Value avatarCode, InfoTabType tabType = InfoTabType.InfoTab)
		{
			DialogEquipment dialog = openSubDialog(SceneSubType.InventoryMenu) as DialogEquipment;
			dialog.setSupporterInfo(avatarCode, tabType);
			dialog.openJobChange = openJobChange;
			dialog.openSkill = openSkill;
			dialog.openSupporter = openSupporter;
		}

		public void openSkill(SkillEditTab skillEditTab = SkillEditTab.Tab_01, int index = 0)
		{
			DialogSkillEdit dialog = openSubDialog(SceneSubType.SkillEditMenu) as DialogSkillEdit;
			dialog.open(skillEditTab, index);
		}

		public void openSupporter(PartyType partyType)
		{
			DialogPartyManagement dialog = openSubDialog(SceneSubType.SupporterMenu) as DialogPartyManagement;
			dialog.openPartyManagement(partyType);
		}

		public void openFriends()
		{
			openSubDialog(SceneSubType.FriendsMenu);
		}

		public void openAchievement()
		{
			openSubDialog(SceneSubType.AchievementMenu);
		}

		public void openCatalogMenu()
		{
			openSubDialog(SceneSubType.CatalogMenu);
		}

		public void openSuppoterCatalog()
		{
			openSubDialog(SceneSubType.SupporterCatalog);
		}

		public void openSupporterCatalogView(NpcTemplate template, ItemGrade.Value filterGrade, RoleType.Value filterRoleType)
		{
			DialogSupporterDetail dialog = openSubDialog(SceneSubType.SupporterCatalogView) as DialogSupporterDetail;
			// The template's npcGroupCode is passed along with the grade and role filters.
			dialog.openInCatalog(template.npcGroupCode, -1, true, filterGrade, filterRoleType);
		}

		public void openEquipmentCatalog()
		{
			DialogEquipmentCatalog dialog = openSubDialog(SceneSubType.EquipmentCatalog) as DialogEquipmentCatalog;
			dialog.updateContents();
		}

		public void openPrefixCatalog()
		{
			openSubDialog(SceneSubType.PrefixCatalog);
		}

		public void openBattleMenu()
		{
			openSubDialog(SceneSubType.BattleMenu);
		}

		public void openRaid()
		{
			openSubDialog(SceneSubType.RaidMenu);
		}

		public void openRaidPartyLobby(IMultiPlayRaidManagerCallback raidCallback)
		{
			DialogMultiPlayRaidLobby dialog = openSubDialog(SceneSubType.RaidPartyMatchingMenu) as DialogMultiPlayRaidLobby;
			dialog.open(raidCallback);
		}

		public void openPvPMenu()
		{
			// When online, PvP opens only inside the valid PvP time, and outside it an OK box
			// shows instead. When offline, PvP opens without the time check.
			if (MonoSingleton<GameManager>.instance.isOnline) {
				if (TimeManager.isValidPvPTime) {
					openSubDialog(SceneSubType.PvPMenu);
				} else {
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_alert_pvp_invalid_time"), null);
				}
			} else {
				openSubDialog(SceneSubType.PvPMenu);
			}
		}

		public void openExpedition()
		{
			if (!MonoSingleton<GameManager>.instance.isOnline) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_offline_available_feature"), null);
				return;
			}

			// Works only online. expeditionCheck runs as the callback once the expedition info
			// request returns.
			Singleton<Account>.instance.reqExpeditionInfo(expeditionCheck);
		}

		public void openExpeditionList()
		{
			DialogExpedition dialog = openSubDialog(SceneSubType.ExpeditionMenu) as DialogExpedition;
			// Clicking an entry in the list opens the register dialog.
			dialog.eventClicked = openExpeditionRegister;
		}

		private void expeditionCheck()
		{
			List<Protocol.ExpeditionInfo> expeditions = Singleton<Account>.instance.expeditions;
			// A null or empty expedition list leads to the register screen. Any entries lead to
			// the list.
			if (expeditions == null || expeditions.Count <= 0) {
				openExpeditionRegister();
				return;
			}

			openExpeditionList();
		}

		public void openExpeditionRegister()
		{
			openSubDialog(SceneSubType.ExpeditionRegister);
		}

		public void openPost()
		{
			openSubDialog(SceneSubType.PostMenu);
		}

		public void openJobChange()
		{
			openSubDialog(SceneSubType.JobChangeMenu);
		}

		public void openRouletteMenu()
		{
			// The roulette opens inside the callback given to checkMaxAmountAllProperties, so it
			// opens only when that check calls back.
			Singleton<Account>.instance.checkMaxAmountAllProperties(() => {
				openSubDialog(SceneSubType.RouletteMenu);
			});
		}

		public void openAttendanceMenu()
		{
			if (!MonoSingleton<GameManager>.instance.isOnline) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_offline_available_feature"), null);
				return;
			}

			openSubDialog(SceneSubType.AttendanceMenu);
		}

		public void openStallMenu()
		{
			openSubDialog(SceneSubType.StallMenu);
		}

		public void openShopMenu(ShopCategory category)
		{
			// The shop is kept in the public field so other code can reach it. The costume and
			// sales popup methods keep theirs the same way.
			dialogShop = openSubDialog(SceneSubType.ShopMenu) as DialogShop;
			dialogShop.openShop(category);
		}

		public void openCostumeMenu()
		{
			dialogCostume = openSubDialog(SceneSubType.CostumeMenu) as DialogCostume;
		}

		public DialogFishing openFishingMenu()
		{
			return openSubDialog(SceneSubType.FishingMenu) as DialogFishing;
		}

		public void openSalesPopupMenu()
		{
			dialogSalesPopup = openSubDialog(SceneSubType.SalesPopupMenu) as DialogSalesPopup;
		}

		public void openUserInfo(Protocol.OtherUserInfo userInfo)
		{
			// Returns without opening anything when the info or its avatar info is missing.
			if (userInfo == null || userInfo.avatarInfo == null) {
				return;
			}

			// A user who matches the own account id sees their own inventory on the info tab.
			// Anyone else's data opens with the RaidBoundary party type on the supporter tab.
			if (userInfo.accountId == Singleton<Account>.instance.id) {
				openInventory(Singleton<Account>.instance.activeAvatar.dataCode, Singleton<SupporterManager>.instance.selectedNormalPartyType, InfoTabType.InfoTab);
			} else {
				DialogEquipment dialog = openSubDialog(SceneSubType.InventoryMenu) as DialogEquipment;
				dialog.setOtherUserInfo(userInfo);
				dialog.setOtherUserInfoMenu(userInfo.avatarInfo.playerDataCode, PartyType.RaidBoundary, InfoTabType.SupporterTab);
			}
		}

		public void openFiveTowerMenu()
		{
			openSubDialog(SceneSubType.FiveTowerMenu);
		}

		public void openTowerMenu(int towerIndex = 0)
		{
			DialogTowerMenu dialog = openSubDialog(SceneSubType.TowerMenu) as DialogTowerMenu;
			// The tower index is set only when the dialog loaded. The quest popup, world map and
			// expedition battle info methods use the same null check.
			if (null != dialog) {
				dialog.setTowerByTowerIndex(towerIndex);
			}
		}

		public void openQuestPopup(SquareEventType eventType)
		{
			DialogQuestPopup dialog = openSubDialog(SceneSubType.QuestPopup) as DialogQuestPopup;
			if (null != dialog) {
				dialog.initEventType(eventType);
			}
		}

		public void openCarrotPoint()
		{
			// The CarrotPoint property is checked with an amount of 0u, and the menu opens in that
			// check's callback.
			ContentHelper.Item.checkMaxAmountProperty(ConsumableItemType.Value.CarrotPoint, 0u, () => {
				openSubDialog(SceneSubType.CarrotPointMenu);
			});
		}

		public void openWorldMap(StageType.Value stageType)
		{
			// The stage type is stored before opening so that setCurrentMenu can choose the buff
			// list position from it later.
			_stageType = stageType;
			DialogWorldMap dialog = openSubDialog(SceneSubType.WorldMapMenu) as DialogWorldMap;
			if (null != dialog) {
				dialog.setStageType(stageType);
			}
		}

		public void openDailyDungeonsMenu()
		{
			openSubDialog(SceneSubType.DailyDungeonsMenu);
		}

		public void openExpeditionBattleInfo(DataCode.Value sceneCode)
		{
			DialogExpeditionBattleInfo dialog = openSubDialog(SceneSubType.ExpeditionBattleInfo) as DialogExpeditionBattleInfo;
			if (null != dialog) {
				dialog.openHiddenStage(sceneCode);
			}
		}

		public void openExpeditionBattleInfo(Expedition itemData, sbyte battleEventIndex)
		{
			DialogExpeditionBattleInfo dialog = openSubDialog(SceneSubType.ExpeditionBattleInfo) as DialogExpeditionBattleInfo;
			if (null != dialog) {
				dialog.openExpedition(itemData, battleEventIndex);
			}
		}

		public void openFishShop()
		{
			openSubDialog(SceneSubType.FishShopMenu);
		}

		public DialogBase openFishingNetPopup()
		{
			return openSubDialog(SceneSubType.FishingNetPopup);
		}

		public void openEquipmentShop()
		{
		}

		public void openSummonShop(SummonShopType type)
		{
			DialogSummonShop dialog = openSubDialog(SceneSubType.SummonShopMenu) as DialogSummonShop;
			dialog.open(type);
		}

		public void openPetManagement(PetData petData = null)
		{
			// With no pets, a yes/no box shows instead of the pet menu, and Yes opens the pet
			// summon shop.
			if (Singleton<Account>.instance.petInventory.petCount == 0) {
				MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_nothing_pet"), (MessageBoxAction action) => {
					if (action == MessageBoxAction.Yes) {
						openSummonShop(SummonShopType.Pet);
					}
				});
				return;
			}

			DialogPetManagement dialog = openSubDialog(SceneSubType.PetMenu) as DialogPetManagement;
			dialog.open(petData);
		}

		public void openRaidEquipmentShop()
		{
			DialogRaidShop dialog = openSubDialog(SceneSubType.RaidShop) as DialogRaidShop;
			Avatar avatar = Singleton<Account>.instance.activeAvatar;
			// The raid shop is given the active avatar's current level and main weapon equip type.
			dialog.open(avatar.currentLevel, avatar.mainWeaponEquipType);
		}

		public void openGuildEstablish(bool isOverwritePrevMenu)
		{
			// isOverwritePrevMenu is passed on to openDialogMenu. The guild methods let callers
			// choose it, while every other open method uses false.
			openSubDialog(SceneSubType.GuildEstablish, isOverwritePrevMenu);
		}

		public void openGuildMain(bool isOverwritePrevMenu)
		{
			DialogGuildMain dialog = openSubDialog(SceneSubType.GuildMain, isOverwritePrevMenu) as DialogGuildMain;
			dialog.initialize();
		}

		public void openGuildTotalWarLobby()
		{
			DialogGuildTotalWarLobby dialog = openSubDialog(SceneSubType.GuildTotalWarLobby) as DialogGuildTotalWarLobby;
			dialog.open();
		}

		public void openGuildTotalWarEditParty(PartyType partyType = PartyType.GuildTotalWarParty1)
		{
			DialogGuildTotalWarEditParty dialog = openSubDialog(SceneSubType.GuildTotalWarEditParty) as DialogGuildTotalWarEditParty;
			dialog.open(partyType);
		}

		public void openTotalWarLobby()
		{
			DialogTotalWarLobby dialog = openSubDialog(SceneSubType.TotalWarLobby) as DialogTotalWarLobby;
			dialog.open();
		}

		public void openTotalWarEditParty(PartyType partyType = PartyType.TotalWarParty1)
		{
			DialogTotalWarEditParty dialog = openSubDialog(SceneSubType.TotalWarEditParty) as DialogTotalWarEditParty;
			dialog.open(partyType);
		}

		public void openRelationshipMenu()
		{
			DialogRelationShip dialog = openSubDialog(SceneSubType.RelationShip) as DialogRelationShip;
			dialog.updateContents();
		}

		public void openPetGrowth(DialogPetGrowth.PetGrowthType type, PetData petData)
		{
			DialogPetGrowth dialog = openSubDialog(SceneSubType.PetGrowthMenu) as DialogPetGrowth;
			dialog.open(type, petData);
		}

		public void openCompose()
		{
			DialogCompose dialog = openSubDialog(SceneSubType.compose) as DialogCompose;
			dialog.open();
		}

		public void openEventShop()
		{
			// When the event shop is not enabled, an OK notice shows and the shop stays closed.
			if (!Singleton<Account>.instance.isEnableEventShop()) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_eventdungeon_noshop_notice"), null);
				return;
			}

			DialogEventShop dialog = openSubDialog(SceneSubType.EventShop) as DialogEventShop;
			dialog.openEventShop();
		}

		public void openSettingsPopup(bool openAccountFirst = false)
		{
			// The settings popup is not kept in dicSubDialogs. _settingsObject goes by ref, so
			// activate can store the object it uses.
			settingsController = GUIObject.activate<SettingsController>(ref _settingsObject, "settings", menuTransform);
			settingsController.initialize(openAccountFirst);
		}

		public void openAppReviewSurvey()
		{
		}

		public DialogBase getDialogBase(SceneSubType subType)
		{
			// Returns null for any subtype that has not been opened yet.
			if (dicSubDialogs.ContainsKey(subType))
			{
				return dicSubDialogs[subType];
			}

			return null;
		}

		private DialogBase createMenu(string bundleName)
		{
			// Returns null for a null or empty name and for a prefab that fails to load. If the
			// instance has no DialogBase, the result is also null and the two setup calls are
			// skipped.
			if (string.IsNullOrEmpty(bundleName)) {
				return null;
			}

			GameObject gameObject = MonoSingleton<ResourceManager>.instance.loadGuiPrefab(bundleName);
			if (gameObject == null) {
				return null;
			}

			GameObject menu = Unity.instantiate(gameObject, menuTransform);
			DialogBase baseObject = menu.GetComponent<DialogBase>();
			if (null != baseObject) {
				baseObject.setDialogUI(gameInfoUI);
				baseObject.createDialogMenu();
			}

			return baseObject;
		}

		private DialogBase loadMenuUIResource(SceneSubType type)
		{
			// Maps each subtype to its prefab name. A subtype with no case, such as
			// DailyWorldMapMenu or None, returns null, so opening it gives null.
			switch (type) {
				case SceneSubType.InventoryMenu:
					return createMenu("DialogInventory");

				case SceneSubType.JobChangeMenu:
					return createMenu("DialogJobChange");

				case SceneSubType.SkillEditMenu:
					return createMenu("DialogSkill");
				case SceneSubType.SupporterMenu:
					return createMenu("DialogPartyManagement");

				case SceneSubType.FriendsMenu:
					return createMenu("DialogFriend");

				case SceneSubType.AchievementMenu:
					return createMenu("DialogAchievement");

				case SceneSubType.CatalogMenu:
					return createMenu("DialogCatalog");

				case SceneSubType.SupporterCatalog:
					return createMenu("DialogSupporterCatalog");

				case SceneSubType.SupporterCatalogView:
					return createMenu("DialogSupporterCatalogView");

				case SceneSubType.EquipmentCatalog:
					return createMenu("DialogEquipmentCatalog");

				case SceneSubType.PrefixCatalog:
					return createMenu("DialogPrefixCatalog");

				case SceneSubType.ExpeditionMenu:
					return createMenu("DialogExpedition");

				case SceneSubType.ExpeditionRegister:
					return createMenu("DialogExpeditionRegister_N");

				case SceneSubType.BattleMenu:
					return createMenu("DialogBattleMenu_N");

				case SceneSubType.RaidMenu:
					return createMenu("DialogMultiPlayRaid");
				
				case SceneSubType.RaidPartyMatchingMenu:
					return createMenu("DialogMultiPlayRaidLobby");

				case SceneSubType.PvPMenu:
					return createMenu("DialogPVP");

				case SceneSubType.PostMenu:
					return createMenu("DialogPost");

				case SceneSubType.RouletteMenu:
					return createMenu("DialogRoulette");

				case SceneSubType.AttendanceMenu:
					return createMenu("DialogAttendanceBook");

				case SceneSubType.StallMenu:
					return createMenu("DialogStall");

				case SceneSubType.ShopMenu:
					return createMenu("DialogShop");

				case SceneSubType.UserInfoMenu:
					return createMenu("DialogViewInfo");

				case SceneSubType.FiveTowerMenu:
					return createMenu("DialogFiveTowersMenu");
				
				case SceneSubType.TowerMenu:
					return createMenu("DialogTower");

				case SceneSubType.QuestPopup:
					return createMenu("DialogQuestPopup");
				
				case SceneSubType.CarrotPointMenu:
					return createMenu("DialogCarrotPointPopup");

				case SceneSubType.DailyDungeonsMenu:
					return createMenu("DialogDailyDungeon");

				case SceneSubType.WorldMapMenu:
					return createMenu("DialogWorldMap");

				case SceneSubType.ExpeditionBattleInfo:
					return createMenu("DialogExpeditionBattleInfo");

				case SceneSubType.CostumeMenu:
					return createMenu("Dialog_Costume_New");

				case SceneSubType.SalesPopupMenu:
					return createMenu("DialogSalesPopup");

				case SceneSubType.FishingMenu:
					return createMenu("DialogFishing");

				case SceneSubType.FishShopMenu:
					return createMenu("DialogFishShop");

				case SceneSubType.FishingNetPopup:
					return createMenu("Fishing_List");

				case SceneSubType.GuildEstablish:
					return createMenu("DialogGuildEstablish");

				case SceneSubType.GuildMain:
					return createMenu("DialogGuildMain");

				case SceneSubType.GuildTotalWarLobby:
					return createMenu("DialogGuildTotalWarLobby");

				case SceneSubType.GuildTotalWarEditParty:
					return createMenu("DialogGuildTotalWarEditParty");

				case SceneSubType.TotalWarLobby:
					return createMenu("DialogTotalWarLobby");

				case SceneSubType.TotalWarEditParty:
					return createMenu("DialogTotalWarEditParty");

				case SceneSubType.RelationShip:
					return createMenu("DialogRelationship");

				case SceneSubType.RaidShop:
					return createMenu("DialogRaidShop");

				case SceneSubType.SummonShopMenu:
					return createMenu("DialogSummonShop");

				case SceneSubType.PetMenu:
					return createMenu("DialogPet");

				case SceneSubType.PetGrowthMenu:
					return createMenu("DialogPetGrowth");

				case SceneSubType.compose:
					return createMenu("DialogCompose");

				case SceneSubType.EventShop:
					return createMenu("DialogEventShop");
			}

			return null;
		}

		private DialogBase getSubDialog(SceneSubType type, bool isOverwritePrevMenu)
		{
			// The buff icon list is hidden on every open. setCurrentMenu can show it again for the
			// menus that use it.
			if (MonoSingleton<BuffIconListInLobby>.hasInstance()) {
				MonoSingleton<BuffIconListInLobby>.instance.hideList();
			}

			if (!dicSubDialogs.ContainsKey(type)) {
				DialogBase created = loadMenuUIResource(type);
				// A failed load is not cached, so the next request for the same subtype tries to
				// load again.
				if (null == created) {
					return null;
				}

				dicSubDialogs[type] = created;
				// Each dialog is told its own subtype once, when it is first created.
				dicSubDialogs[type].setMenuType(type);
			}

			// Cached dialogs are reactivated and reopened on every request, not created again.
			dicSubDialogs[type].gameObject.SetActive(true);
			dicSubDialogs[type].openDialogMenu(isOverwritePrevMenu);
			return dicSubDialogs[type];
		}

		private DialogBase openSubDialog(SceneSubType type, bool isOverwritePrevMenu = false)
		{
			DialogBase dialog = getSubDialog(type, isOverwritePrevMenu);

			return dialog;
		}
	}
}
