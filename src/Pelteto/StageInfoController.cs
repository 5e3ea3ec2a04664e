/*
 * Drives the stage-entry panel for either a scenario stage held in a MapConfig or a daily dungeon
 * held in a DailyDungeonTemplate, with guiLinker.isDailyDungeon choosing the mode for every
 * branch. A showStageInfo overload stores the config and calls updateConfig, which settles the
 * difficulty, loads the SceneTemplate and fills the labels, spawn monster slots, party panel, auto
 * skill toggle and friend supporter button. The loaded sceneTemplate is shared state that
 * resetParty, selectParty and the monster tooltip read, so updateConfig must run before them. The
 * gev* handlers respond to UI events, and start requests pass through a gold check and then the
 * account's max-amount check before GameManager is asked to start. gevClose clears both configs,
 * so OnEnable skips refreshing until showStageInfo is called again.
 */
namespace Pelteto
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	using Pelteto.Protocol;

	public class StageInfoController : MonoBehaviour
	{
		[SerializeField]
		public GUIStageInfo guiLinker = null;

		[SerializeField]
		public GUIFriendSupporterInfo guiFriend = null;

		[SerializeField]
		public PartySelectPopupList partySelectPopup;

		/// <summary>
		/// Scenario config; it is null until showStageInfo(MapConfig) runs and again after
		/// gevClose. Its difficulty is written here when a difficulty is picked.
		/// </summary>
		private MapConfig _mapConfig = null;
		/// <summary>
		/// Daily dungeon config, set only by showStageInfo(DailyDungeonTemplate) and cleared by
		/// gevClose.
		/// </summary>
		private DailyDungeonTemplate dailyDungeonTemplate = null;

		private Avatar _activeAvatar = null;
		/// <summary>
		/// Template for the scene being shown, reloaded by every updateConfig and read for
		/// recommended combat power, rewards and the spawn list.
		/// </summary>
		private SceneTemplate sceneTemplate = null;

		/// <summary>
		/// Tooltip created lazily on the first monster hold and then reused for later holds.
		/// </summary>
		private MonsterInfoTooltip monsterInfo = null;
		/// <summary>
		/// One toggle per difficulty button, filled in Awake from guiLinker.difficulties. The size
		/// of 3 matches the Normal to VeryHard loops.
		/// </summary>
		private UIToggle[] toggleDifficulties = new UIToggle[3];

		/// <summary>
		/// Set by showStageInfo(MapConfig) and cleared by updateConfig, so the default difficulty
		/// is recalculated only once for each newly shown map.
		/// </summary>
		private bool changedMapConfig = false;
		/// <summary>
		/// The open elemental help popup, or null; a non-null value blocks gevShowElementalPopup
		/// from opening another.
		/// </summary>
		private ElementalPopup elementalHelp = null;

		private Account _account;
		private SupporterManager _supporterManager;

		private AddFriendSupporterButton _addFriendSupporterButton;
		private GameObject _addFriendSupporterButtonObject;

		private FriendSupporterPopup _friendSupporterPopup;
		private GameObject _friendSupporterPopupObject;
		

		/// <summary>
		/// Caches the singletons and collects the UIToggle of each difficulty button. It routes the
		/// depth object's close event to gevClose and shows or hides the pet-related objects from
		/// PropertyTable.enablePetContent.
		/// </summary>
		void Awake()
		{
			_account = Singleton<Account>.instance;
			_supporterManager = Singleton<SupporterManager>.instance;

			_activeAvatar = _account.activeAvatar;
			// 일일 로비는 난이도 데이터가 없음.
			if (!guiLinker.isDailyDungeon)
			{
				// The daily lobby has no difficulty buttons, so the toggles are collected only in
				// scenario mode.
				UIButton tempButton = null;
				for (int it = 0; it < guiLinker.difficulties.Length; ++it )
				{
					if (toggleDifficulties.Length < it) { continue; }
					tempButton = (guiLinker.difficulties[it] as StageDifficultyButton).button;
					toggleDifficulties[it] = tempButton.gameObject.GetComponent<UIToggle>();
				}
			}

			GUIDepthObject gdo = base.gameObject.GetComponent<GUIDepthObject>();
			// The panel's generic close event ends in gevClose, which also clears the stored
			// config.
			gdo.closeEvent = () => gevClose();

			if (null != guiLinker.enablePetContent)
			{
				for( int i = 0; i < guiLinker.enablePetContent.Length; ++i )
					guiLinker.enablePetContent[i].SetActive( PropertyTable.enablePetContent );
			}
		}

		/// <summary>
		/// Refreshes only when a config for the current mode is already stored. An enable before
		/// showStageInfo, or after gevClose cleared the config, does nothing.
		/// </summary>
		private void OnEnable()
		{
			if (guiLinker.isDailyDungeon)
			{
				if (null == dailyDungeonTemplate)
				{
					return;
				}
			}
			else
			{
				if (null == _mapConfig)
				{
					return;
				}
			}

			updateConfig();
		}

		private void OnDisable()
		{
			closeElementalPoppup();
		}

		/// <summary>
		/// Shows the pet activity-point caution when either equipped pet is at 3 or below. For
		/// example, a main pet at 5 and a sub pet at 2 turns it on, and a missing pet is simply
		/// skipped.
		/// </summary>
		private void updatePetCautionAPFlag()
		{
			bool show = false;

			if( null != Singleton<Account>.instance.mainPet )
				show |= Singleton<Account>.instance.mainPet.activePoint <= 3;

			if (null != Singleton<Account>.instance.subPet)
				show |= Singleton<Account>.instance.subPet.activePoint <= 3;

			guiLinker.petCautionAP.SetActive( show );
		}

		/// <summary>
		/// Fills one spawn slot from the NPC table. It returns false and leaves the slot alone when
		/// the code has no template, so the caller counts only filled slots. The index is handed to
		/// the slot's hold controller so holdCtrl_OnHold knows which slot was pressed.
		/// </summary>
		private bool setMonsterInfo(GUIMonsterInfo mInfo, DataCode.Value npcCode, int index)
		{
			NpcTemplate tplNpc = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(npcCode);
			if (null == tplNpc) { return false; }

			mInfo.setInfo(tplNpc);

			bool isBoss = (NpcGrade.Boss == tplNpc.entry.monster_grade);
			if (isBoss)
			{
				// The single boss sprite is moved under this slot. Its localPosition is read
				// before the reparent and written back after it, because changing the parent keeps
				// the world position, and restoring the local value keeps the same offset inside
				// the new slot.
				var toggleTransform = guiLinker.bossSprite.transform;
				var togglePos = toggleTransform.localPosition;

				toggleTransform.parent = mInfo.rootObject.transform;
				toggleTransform.localPosition = togglePos;

				guiLinker.bossSprite.SetActive(true);
			}

			mInfo.rootObject.SetActive(true);

			UI_HoldController holdCtrl = mInfo.rootObject.GetComponent<UI_HoldController>();
			if (null != holdCtrl)
			{
				holdCtrl.index = index;
				holdCtrl.OnHold = holdCtrl_OnHold;
				holdCtrl.OnRelease = holdCtrl_OnRelease;
			}

			return true;
		}

		private bool enoughGold(uint cost)
		{
			return _account.hasEnoughGold(cost);
		}

		/// <summary>
		/// The auto skill choice is stored separately for daily dungeons and scenario stages.
		/// setAutoSkill writes to the same key that this method reads.
		/// </summary>
		private bool isUseAutoSkill()
		{
			bool autoSkillValue = false;

			if (guiLinker.isDailyDungeon)
				autoSkillValue = _account.isUseAutoSkill( AutoValueType.DailyDungeon );
			else
				autoSkillValue = _account.isUseAutoSkill( AutoValueType.Scenario );
			
			return autoSkillValue;
		}

		private void setAutoSkill(bool value)
		{
			if (guiLinker.isDailyDungeon)
				_account.saveAutoSkill(AutoValueType.DailyDungeon, value);
			else
				_account.saveAutoSkill(AutoValueType.Scenario, value);
		}

		/// <summary>
		/// Picks the difficulty to preselect and enables or disables each button, where a button's
		/// slot is the enum value minus one. If this map is the last one played, the last played
		/// difficulty is kept. Otherwise the highest unlocked difficulty wins, because the
		/// ascending loop overwrites nowStage each time.
		/// </summary>
		private StageDifficulty checkDifficulty()
		{
			StageDifficulty nowStage = StageDifficulty.Normal;

			DataCode.Value nowDataCode = _account.activeAvatar.lastPlayScene;
			if (SceneCode.getNation(nowDataCode) == _mapConfig.nation &&
				SceneCode.getRegion(nowDataCode) == _mapConfig.region &&
				SceneCode.getIndex(nowDataCode) == _mapConfig.stage)
			{
				if (0 < guiLinker.difficulties.Length)
				{
					for (StageDifficulty it = StageDifficulty.Normal; it <= StageDifficulty.VeryHard; ++it)
					{
						guiLinker.difficulties[(int)it - 1].enable(shouldEnableDifficulty(it));
					}
				}

				nowStage = SceneCode.getDifficulty(nowDataCode);
			}
			else
			{
				// For example, with Normal cleared and Hard not cleared: Normal is always true,
				// Hard is true because Normal is cleared, VeryHard is false, so Hard is returned.
				for (StageDifficulty it = StageDifficulty.Normal; it <= StageDifficulty.VeryHard; ++it)
				{
					bool isCondition = shouldEnableDifficulty(it);
					if (isCondition)
					{
						nowStage = it;
					}

					if ((int)it - 1 < guiLinker.difficulties.Length)
					{
						guiLinker.difficulties[(int)it - 1].enable(isCondition);
					}
				}
			}

			return nowStage;
		}
		
		/// <summary>
		/// Normal is always open. Any other difficulty opens only when the difficulty one step
		/// below is in the avatar's clear list, found by a linear search for the scene code built
		/// from this map and that lower difficulty. An empty clear list means only Normal is open.
		/// </summary>
		private bool shouldEnableDifficulty(StageDifficulty difficulty)
		{
			// Normal은 무조건 활성화
			if (StageDifficulty.Normal == difficulty)
			{
				return true;
			}

			// Hard, VeryHard는 그 전 난이도 클리어되었을 때만 활성화
			--difficulty;

			Avatar avatar = _account.activeAvatar;
			List<ClearedStageInfo> clearedStage = avatar.stageClearList;
			if (0 < clearedStage.Count)
			{
				DataCode.Value dataCode = SceneCode.makeSceneCode(_mapConfig.nation, _mapConfig.region, _mapConfig.stage, difficulty);
				for (int it = 0; it < clearedStage.Count; ++it)
				{
					if (clearedStage[it].sceneCode == dataCode)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Turns on the toggle at the slot for the given difficulty and turns off the others. It
		/// does nothing when the panel has no difficulty buttons.
		/// </summary>
		private void toggleDifficultButton(StageDifficulty difficulty)
		{
			if (0 >= guiLinker.difficulties.Length) { return; }
			int index = (int)difficulty - 1;
			for (int it = 0; it < toggleDifficulties.Length; ++it)
			{
				if (toggleDifficulties.Length < it) { continue; }
				if (it == index)
				{
					toggleDifficulties[it].Set(true, true);
				}
				else
				{
					toggleDifficulties[it].Set(false, true);
				}
			}
		}

		private void setMapConfigDifficulty(int index)
		{
			_mapConfig.difficulty = (StageDifficulty)(index + 1);
		}

		/// <summary>
		/// Picking the difficulty already stored does nothing. Any other pick stores it and runs a
		/// full refresh, so the scene code, rewards and monsters follow the new difficulty.
		/// </summary>
		private void setMapConfigDifficulty(StageDifficulty difficulty)
		{
			if (_mapConfig.difficulty == difficulty) { return; }

			_mapConfig.difficulty = difficulty;

			updateConfig();
		}

		/// <summary>
		/// Returns the icon name for NPC codes that have a template. Any other code type, or a
		/// missing template, gives an empty string.
		/// </summary>
		private string getItemSpriteNameByDataCode(DataCode.Value value)
		{
			CodeType.Value type = DataCode.getCodeType(value);
			switch (type)
			{
			case CodeType.Value.NPC:
				{
					NpcTemplate tpNpc = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(value);
					if (null != tpNpc) { return tpNpc.iconName; }
				}
				break;

			default: break;
			}

			return string.Empty;
		}

		/// <summary>
		/// Reads the auto skill flag straight from the toggle. gevGameStart has already saved it
		/// and checked gold by the time this runs.
		/// </summary>
		private void tryGameStart()
		{
			if (guiLinker.isDailyDungeon)
			{
				DataCode.Value value = dailyDungeonTemplate.dailyDungeonCode;
				bool autoSkillValue = guiLinker.autoSkillToggle.value;

				MonoSingleton<GameManager>.instance.reqDailyDungeonGameStart(value, autoSkillValue);
			}
			else
			{
				DataCode.Value value = _mapConfig.sceneCode;
				MonoSingleton<GameManager>.instance.reqGameStart(_mapConfig, guiLinker.autoSkillToggle.value, false);
			}
		}

		/// <summary>
		/// The config and options are copied into locals before the optional confirmation dialog,
		/// so the Yes callback still has them even if gevClose clears _mapConfig in the meantime.
		/// </summary>
		private void tryContinuousBattleStartNormal()
		{
			var mapConfig = _mapConfig;
			var autoOption = new ContinuousBattleOption();
			autoOption.activated = true;
			autoOption.useAutoSkill = isUseAutoSkill();

			// When the friend supporter option is on and one can be used, the player must confirm
			// with Yes. Any other answer starts nothing.
			if (Singleton<AccountSettingManager>.instance.setting.useFriendSupporter && _account.canUseFriendSupporter())
			{
				var message = L10n.getText("txt_msg_friend_supporter_selected_continuous_battle");

				MonoSingleton<CommonMessageBox>.instance.showYesNo(message, (MessageBoxAction action) =>
				{
					if (action == MessageBoxAction.Yes)
					{
						MonoSingleton<GameManager>.instance.reqGameStartNormal(mapConfig, autoOption);
					}
				});
			}
			else
			{
				MonoSingleton<GameManager>.instance.reqGameStartNormal(_mapConfig, autoOption);
			}
		}

		/// <summary>
		/// Daily counterpart of tryContinuousBattleStartNormal. The dungeon code is captured in a
		/// local for the same reason.
		/// </summary>
		private void tryContinuousBattleStartDaily()
		{
			var dostCode = dailyDungeonTemplate.dailyDungeonCode;
			var autoOption = new ContinuousBattleOption();
			autoOption.activated = true;
			autoOption.useAutoSkill = isUseAutoSkill();

			if (Singleton<AccountSettingManager>.instance.setting.useFriendSupporter && _account.canUseFriendSupporter())
			{
				var message = L10n.getText("txt_msg_friend_supporter_selected_continuous_battle");

				MonoSingleton<CommonMessageBox>.instance.showYesNo(message, (MessageBoxAction action) =>
				{
					if (action == MessageBoxAction.Yes)
					{
						MonoSingleton<GameManager>.instance.reqGameStartDaily(dostCode, autoOption);
					}
				});
			}
			else
			{
				MonoSingleton<GameManager>.instance.reqGameStartDaily(dostCode, autoOption);
			}
		}

		/// <summary>
		/// Shows the monster tooltip for the held slot, anchored to that slot's transform. It is
		/// skipped until a scene template is loaded.
		/// </summary>
		void holdCtrl_OnHold(int index)
		{
			GUIMonsterInfo[] monsters = guiLinker.spawnMonsters;
			if (monsters.Length < index || null == sceneTemplate) { return; }

			if (null == monsterInfo)
			{
				monsterInfo = NGUITools.AddChild(base.gameObject, guiLinker.infoTooltipPrefab).GetComponent<MonsterInfoTooltip>();
			}

			if (null != monsterInfo)
			{
				monsterInfo.setAndShow(sceneTemplate, index, monsters[index].rootObject.transform, guiLinker.tooltipOffset);
			}
		}

		void holdCtrl_OnRelease()
		{
			if( null != monsterInfo )
				monsterInfo.setShow(false);
		}

		/// <summary>
		/// True when the avatar, the main supporter or the sub supporter has the role. Missing
		/// supporters are skipped.
		/// </summary>
		private bool hasRoleType(RoleType.Value targetRole)
		{
			var account = _account;

			if (targetRole == account.activeAvatar.playerTemplate.roleType)
			{
				return true;
			}

			if (null != account.mainSupporter && targetRole == account.mainSupporter.npcTemplate.roleType)
			{
				return true;
			}

			if (null != account.subSupporter && targetRole == account.subSupporter.npcTemplate.roleType)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Joins role names with "/". An empty or null starting string gives just the role name.
		/// </summary>
		private string addRoleTypeToString(string prevString, RoleType.Value roleType)
		{
			if (string.IsNullOrEmpty(prevString))  // 첫 값
			{
				return RoleType.getString(roleType);
			}
			else
			{
				return string.Format("{0}/{1}", prevString, RoleType.getString(roleType));
			}
		}

		/// <summary>
		/// Builds the list of missing roles in Tank, Damage, Heal order. For example, an avatar
		/// tank with a damage supporter gives only Heal's name. A party with none of the roles
		/// gives all three names joined by "/". An empty result means every role is covered.
		/// </summary>
		private string getNeedRoleTypeString()
		{
			// 앞에서부터 탱-딜-힐 순
			string needRolesString = string.Empty;
			if (false == hasRoleType(RoleType.Value.Tank))
			{
				needRolesString = addRoleTypeToString(needRolesString, RoleType.Value.Tank);
			}

			if (false == hasRoleType(RoleType.Value.Damage))
			{
				needRolesString = addRoleTypeToString(needRolesString, RoleType.Value.Damage);
			}

			if (false == hasRoleType(RoleType.Value.Heal))
			{
				needRolesString = addRoleTypeToString(needRolesString, RoleType.Value.Heal);
			}

			return needRolesString;
		}

		/// <summary>
		/// Hides the caution's parent object when no role is missing. Otherwise it puts the missing
		/// roles into the localized absence message and shows it.
		/// </summary>
		private void updatePartyRoleTypeCaution()
		{
			string needRolesString = getNeedRoleTypeString();
			if (string.IsNullOrEmpty(needRolesString))  // 파티 구성 완벽
			{
				guiLinker.caution.transform.parent.gameObject.SetActive(false);
			}
			else  // 파티 구성 미흡
			{
				guiLinker.caution.text = string.Format(L10n.getText("txt_ui_supporter_absence"), needRolesString);
				guiLinker.caution.transform.parent.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Refreshes the party selector, the full party panel with the recommended combat power,
		/// and the role caution, in that order.
		/// </summary>
		private void updatePartyInfo(int rCombatPower)
		{
			partySelectPopup.setPartyType(_supporterManager.selectedNormalPartyType);
			guiLinker.partyInfo.setInfo(_account.activeAvatar, _account.mainSupporter, _account.subSupporter, rCombatPower);
			updatePartyRoleTypeCaution();
		}

		private void applyOffsetX(Transform ts, int offsetX)
		{
			Vector3 position = ts.localPosition;
			position.x += offsetX;
			ts.localPosition = position;
		}

		/// <summary>
		/// Daily mode takes the scene code from the dungeon template, and scenario mode takes it
		/// from the map config. The config for the current mode must be set.
		/// </summary>
		DataCode.Value getSceneCode()
		{
			if (guiLinker.isDailyDungeon)
				return dailyDungeonTemplate.sceneCode;

			return _mapConfig.sceneCode;
		}

		/// <summary>
		/// Reads sceneTemplate, so it works only after updateConfig has loaded one.
		/// </summary>
		public void resetParty()
		{
			int rCombatPower = (int)sceneTemplate.recommendCP;
			updatePartyInfo(rCombatPower);
		}

		/// <summary>
		/// Rebuilds the whole panel from the stored config. The difficulty step runs first, so the
		/// difficulty in _mapConfig is settled before the scene code is read from it.
		/// </summary>
		public void updateConfig()
		{
			if (false == guiLinker.isDailyDungeon &&
				true == changedMapConfig)
			{
				StageDifficulty nowStage = checkDifficulty();
				toggleDifficultButton(nowStage);
				_mapConfig.difficulty = nowStage;

				changedMapConfig = false;
			}

			DataCode.Value sceneCode = getSceneCode();

			// Every later section reads this template, so a scene code missing from the table
			// would leave them without data.
			sceneTemplate = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(sceneCode);

			// 다이얼로그 이벤트 팝업 설정
			if (false == guiLinker.isDailyDungeon)
			{
				// The dialog event toggle is visible only for stages that have a dialog event, and
				// it is then set from the saved account setting.
				bool isDialogEventStage = _account.isDialogEventStage(sceneCode);
				if (null != guiLinker.dialogEventToggle)
				{
					guiLinker.dialogEventToggle.gameObject.SetActive(isDialogEventStage);
					if (isDialogEventStage)
						guiLinker.dialogEventToggle.Set(Singleton<AccountSettingManager>.instance.setting.showDialogEvent, true);
				}
			}

			// 스테이지 이름
			DataCode.Value stageNameCode = DataCode.Value.Invalid;
			if (guiLinker.isDailyDungeon)
			{
				stageNameCode = sceneCode;
			}
			else
			{
				// Scene indexes above 7 take their name from the hidden stage table. For example,
				// index 11 asks for hidden stage 11 - 10 + 1 = 2 of this scene, while indexes up
				// to 7 use the scene code itself.
				int difficulty = SceneCode.getIndex(sceneCode);
				if (difficulty > 7)
				{
					stageNameCode = BaseDataTable<HiddenStageTable, HiddenStageTemplate, DataCode.Value>.instance.getHiddenStageCode(sceneCode, difficulty - 10 + 1);
				}
				else
				{
					stageNameCode = sceneCode;
				}
			}
			guiLinker.name.text = L10n.getDataCodeName(stageNameCode);
			
			// 추천 전투력
			int rCombatPower = (int)sceneTemplate.recommendCP;
			updatePartyInfo(rCombatPower);
			guiLinker.recommendLevelTitle.text = string.Format("{0} : ", L10n.getText("txt_ui_title_recommend_combat_power"));
			guiLinker.recommendLevel.text = L10n.toIntString<int>(rCombatPower);

			// 난이도
			if (null != guiLinker.difficultyTitle)
			{
				guiLinker.difficultyTitle.text = string.Format("{0} : ", L10n.getText("txt_ui_complexity"));
			}
			if (null != guiLinker.difficulty)
			{
				// Reads _mapConfig in both modes and leaves the label unchanged for any difficulty
				// other than the three listed.
				if (_mapConfig.difficulty == StageDifficulty.Normal)
					guiLinker.difficulty.text = L10n.getText("txt_ui_complexity_normal");
				else if (_mapConfig.difficulty == StageDifficulty.Hard)
					guiLinker.difficulty.text = L10n.getText("txt_ui_complexity_hard");
				else if (_mapConfig.difficulty == StageDifficulty.VeryHard)
					guiLinker.difficulty.text = L10n.getText("txt_ui_complexity_very_hard");
			}

			// 추천 속성
			guiLinker.recommendAttributionTitle.text = string.Format("{0} : ", L10n.getText("txt_ui_recommend_attribute"));

			ElementType elementType = sceneTemplate.recommendAttribute;
			// With no recommended element the icon is blanked, but the name label is still set
			// from the same element value.
			if (elementType == ElementType.none)
			{
				guiLinker.recommendAttributionIcon.spriteName = string.Empty;
			}
			else
			{
				guiLinker.recommendAttributionIcon.spriteName = Elements.getIconName(elementType);
			}
			guiLinker.recommendAttribution.text = ContentHelper.Etc.getElementName(elementType, true);

			// 획득장비
			if (null != guiLinker.gainableGradeTitle)
			{
				guiLinker.gainableGradeTitle.text = string.Format("{0} : ", L10n.getText("txt_ui_gainable_equipment"));
			}

			// Daily dungeons also show the dungeon's element name in the prefix, mana shard and
			// gold range lines. The gold range comes from the scene's clear_gold_min and
			// clear_gold_max.
			if (guiLinker.isDailyDungeon)
			{
				string dailyContentsName = ContentHelper.Etc.getElementName(DailyDungeonCode.getType(dailyDungeonTemplate.dailyDungeonCode), false);
				if (null != guiLinker.gainableGrade)
				{
					guiLinker.gainableGrade.text = L10n.getGainableEquipmentGradeDaily(sceneTemplate, dailyContentsName);
				}
				guiLinker.dailyGainablePrefix.text = string.Format(L10n.getText("txt_ui_daily_dungeon_gainable_prefix"), dailyContentsName);
				guiLinker.dailyGainableManaShard.text = string.Format(L10n.getText("txt_ui_daily_dungeon_gainable_supporter"), dailyContentsName);
				guiLinker.dailyGainableGold.text = string.Format(L10n.getText("txt_ui_daity_dungeon_gainable_gold"), L10n.toIntString<uint>(sceneTemplate.entry.clear_gold_min), L10n.toIntString<uint>(sceneTemplate.entry.clear_gold_max));
			}
			else
			{
				if (null != guiLinker.gainableGrade)
				{
					guiLinker.gainableGrade.text = L10n.getGainableEquipmentGrade(sceneTemplate);
				}
			}

			// 획득장비 레벨
			if (null != guiLinker.gainableLevelTitle)
			{
				guiLinker.gainableLevelTitle.text = string.Format("{0} : ", L10n.getText("txt_ui_gainable_equipment_level"));
			}
			if (null != guiLinker.gainableLevel)
			{
				guiLinker.gainableLevel.text = L10n.getGainableEquipmentLevel(sceneTemplate);
			}

			// 획득 골드
			if (null != guiLinker.gainableGoldTitle)
			{
				guiLinker.gainableGoldTitle.text = string.Format("{0} : ", L10n.getText("txt_ui_acquire_gold"));
			}
			if (null != guiLinker.gainableGold)
			{
				guiLinker.gainableGold.text = L10n.getGainableGold(sceneTemplate);
			}

			// 자동스킬 체크
			uint autoSkillCost = PropertyTable.autoSkillCost;
			guiLinker.autoSkillCost.text = autoSkillCost.ToString();

			// The toggle starts on only when the saved choice is on and the account can still pay
			// the auto skill cost now. Otherwise it starts off whatever was saved.
			bool autoSkillValue = isUseAutoSkill() && enoughGold(autoSkillCost);
			guiLinker.autoSkillToggle.Set(autoSkillValue, true);

			// 입장값 비용 (활력소비량)
			guiLinker.entranceCount.text = sceneTemplate.enterFatigueCost.ToString();

			// 일일던전은 출현 몬스터가 없음
			if (false == guiLinker.isDailyDungeon)
			{
				// 출현 몬스터 리스트
				int nCount = 0;
				// The boss sprite is hidden first, and setMonsterInfo shows it again only under a
				// slot that holds a boss.
				guiLinker.bossSprite.SetActive(false);
				GUIMonsterInfo[] infos = guiLinker.spawnMonsters;
				for (int it = 0; it < infos.Length; ++it)
				{
					DataCode.Value appearanceNpc = sceneTemplate.getAppereanceNpcCode(it);
					GUIMonsterInfo info = infos[it];

					// A slot with no appearance NPC for its index is hidden. A slot whose NPC has
					// no template keeps whatever state it had.
					if (DataCode.Value.Invalid == appearanceNpc)
					{
						info.rootObject.SetActive(false);
					}
					else
					{
						if (setMonsterInfo(info, appearanceNpc, it))
						{
							nCount++;
						}
					}
				}

				// When no appearance NPC filled a slot, the scene's boss is placed in the first
				// slot instead.
				if (0 == nCount && DataCode.Value.Invalid != sceneTemplate.bossNpcCode)
				{
					setMonsterInfo(infos[0], sceneTemplate.bossNpcCode, 0);
				}
			}
			showFriendSupporterInfo();
			updatePetCautionAPFlag();

			partySelectPopup.setPartyType(_supporterManager.selectedNormalPartyType);
			// Party selection from the popup is routed to selectParty.
			partySelectPopup.setSelectParty(selectParty);
		}

		/// <summary>
		/// Closes the open elemental popup when the panel is disabled. It does nothing if none is
		/// open.
		/// </summary>
		private void closeElementalPoppup()
		{
			if (null == elementalHelp) { return; }

			elementalHelp.gevClose();
		}

		/// <summary>
		/// Handler for the popup's close event. It unsubscribes and forgets the popup, so the next
		/// gevShowElementalPopup can create a new one.
		/// </summary>
		public void elementalPopupClosed()
		{
			if (null == elementalHelp) { return; }

			elementalHelp.eventClosePressed -= elementalPopupClosed;
			elementalHelp = null;
		}

		private void assignElementalPopup(ElementalPopup popup)
		{
			if (null == popup) { return; }

			elementalHelp = popup;
			elementalHelp.eventClosePressed += elementalPopupClosed;
		}

		/// <summary>
		/// Runs the continuous battle checks in order, and the first failure shows its message and
		/// returns true. Scenario mode first requires some difficulty of the scene to be cleared.
		/// Then it checks full equipment and prefix inventories, which offer a shortcut to the
		/// matching tab, then fatigue against the entry cost, then the maximum run count, then gold
		/// when auto skill is toggled on.
		/// </summary>
		private bool shouldStopContinuousBattle()
		{
			DataCode.Value sceneCode = DataCode.Value.Invalid;
			if (guiLinker.isDailyDungeon)
			{
				sceneCode = dailyDungeonTemplate.sceneCode;
			}
			else
			{
				sceneCode = _mapConfig.sceneCode;
			}

			if (false == guiLinker.isDailyDungeon &&
				false == _account.activeAvatar.isAnyDifficultyCleared(sceneCode))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_limit_condition_continuous_battle"));
				return true;
			}

			SceneTemplate tpl = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(sceneCode);
			Account account = Singleton<Account>.instance;

			if (account.isFullEquip())
			{
				MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_full_inven_equip_prefix"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty, 
																actionType => 
																{
																	if(actionType == MessageBoxAction.Yes)
																	{
																		MonoSingleton<DialogMenuManager>.instance.openInventory(_account.activeAvatar.dataCode, _supporterManager.selectedNormalPartyType, InfoTabType.BagTab);
																	}
																});
				return true;
			}

			if (account.isFullPrefix())
			{
				MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_full_prefix"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty, 
																actionType => 
																{
																	if(actionType == MessageBoxAction.Yes)
																	{
																		MonoSingleton<DialogMenuManager>.instance.openInventory(_account.activeAvatar.dataCode, _supporterManager.selectedNormalPartyType, InfoTabType.PrefixTab);
																	}
																});
				return true;
			}

			if( account.activeAvatar.fatigue < tpl.enterFatigueCost )
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_not_enough_fatigue"), L10n.getText("txt_msg_discontinued_continuous_battle")));
				return true;
			}

			if( account.activeAvatar.continuousBattleCount >= PropertyTable.getUint32("count.max.ContinuousBattle.Count") )
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_complete_continuous_count"), L10n.getText("txt_msg_discontinued_continuous_battle")));
				return true;
			}

			if( guiLinker.autoSkillToggle.value && false == enoughGold( PropertyTable.autoSkillCost ) )
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_not_enough_gold"), L10n.getText("txt_msg_discontinued_continuous_battle")));
				return true;
			}

			return false;
		}

		/// <summary>
		/// Passes the cached object field by ref to GUIObject.activate, placed at the friend
		/// supporter transform, and makes a click open the supporter popup.
		/// </summary>
		private void createFriendSupporterButton()
		{
			_addFriendSupporterButton = GUIObject.activate<AddFriendSupporterButton>(ref _addFriendSupporterButtonObject, "AddFriendSupporterButton", guiFriend.addFriendSupporterButtonTransform);
			_addFriendSupporterButton.setButtonUI();
			_addFriendSupporterButton.setClickAction(openFreindSupporterPopup);
		}

		/// <summary>
		/// Opens the friend supporter popup. On close it reruns showFriendSupporterInfo so the
		/// button reflects any new choice.
		/// </summary>
		private void openFreindSupporterPopup()
		{
			_friendSupporterPopup = GUIObject.activate<FriendSupporterPopup>(ref _friendSupporterPopupObject, "FriendSupporterPopup", guiFriend.friendSupporterPopupTransform);
			_friendSupporterPopup.open();
			_friendSupporterPopup.setCloseAction(showFriendSupporterInfo);
		}

		/// <summary>
		/// When the option is on and no friend supporter is stored, the account picks one first and
		/// the button is built in that callback. In every other case the button is built right
		/// away.
		/// </summary>
		private void showFriendSupporterInfo()
		{
			if (Singleton<AccountSettingManager>.instance.setting.useFriendSupporter)  // 친구용병 옵션을 켰을 때
			{
				if (_account.hasFriendSupporterData())  // 친구용병이 있음
				{
					createFriendSupporterButton();
				}
				else  // 친구용병이 없음
				{
					_account.setFriendSupporterAutomatically(createFriendSupporterButton);
				}
			}
			else  // 친구용병 옵션을 껐을 때
			{
				createFriendSupporterButton();
			}
		}

		/// <summary>
		/// Picking the current party does nothing. Otherwise the supporter display is updated at
		/// once and again in the completion callback of selectNormalParty, using the recommended
		/// combat power captured before the call, and then the role caution is refreshed.
		/// </summary>
		private void selectParty(PartyType partyType)
		{
			if (_supporterManager.selectedNormalPartyType == partyType)
			{
				return;
			}

			var rCombatPower = (int)sceneTemplate.recommendCP;
			_supporterManager.selectNormalParty(partyType, () => 
													{
														guiLinker.partyInfo.setSupportersOnly(_account.mainSupporter, _account.subSupporter, rCombatPower);
													}, "Stage Info");

			guiLinker.partyInfo.setSupportersOnly(_account.mainSupporter, _account.subSupporter, rCombatPower);
			updatePartyRoleTypeCaution();
		}

		/// <summary>
		/// Marks the map as changed so updateConfig recalculates the default difficulty, then
		/// refreshes.
		/// </summary>
		public void showStageInfo(MapConfig config)
		{
			_mapConfig = config;
			
			changedMapConfig = true;
			updateConfig();
		}

		/// <summary>
		/// The daily path never sets changedMapConfig, because updateConfig skips the difficulty
		/// step in daily mode anyway.
		/// </summary>
		public void showStageInfo(DailyDungeonTemplate dDTemplate)
		{
			dailyDungeonTemplate = dDTemplate;
			
			updateConfig();
		}

		public void enableStageInfoUIcamera(bool enabled)
		{
			guiLinker.stageInfoUICamera.enabled = enabled;
		}

		#region Message
		/// <summary>
		/// Turns the light under the "Mixed lights" object back on when that object exists. It
		/// clears both configs so a later OnEnable does not refresh stale data, and hides the
		/// panel.
		/// </summary>
		public void gevClose()
		{
			GameObject lightOff = GameObject.Find("Mixed lights");
			if (lightOff != null)
			{
				Light dirLight = lightOff.GetComponentInChildren<Light>();
				dirLight.enabled = true;
			}
			
			dailyDungeonTemplate = null;
			_mapConfig = null;
			
			base.gameObject.SetActive(false);
		}
		#endregion

		#region gui event
		/// <summary>
		/// Rejects the start when auto skill is on but gold is short. Otherwise, after the
		/// account's max-amount check, it saves the toggle for this mode and starts through the
		/// full-inventory check.
		/// </summary>
		public void gevGameStart()
		{
			if (guiLinker.autoSkillToggle.value && false == enoughGold(PropertyTable.autoSkillCost))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"));
				return;
			}

			_account.checkMaxAmountAllProperties(()=> 
												{
												setAutoSkill(guiLinker.autoSkillToggle.value);
												MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryGameStart);
												});
		}

		/// <summary>
		/// Scenario-only continuous battle. It runs shouldStopContinuousBattle before the same save
		/// and inventory gate as a normal start.
		/// </summary>
		public void gevSweepNormal()
		{
			if (guiLinker.isDailyDungeon)
			{
				return;
			}

			if (shouldStopContinuousBattle()) { return; }

			_account.checkMaxAmountAllProperties(()=> 
												{
													setAutoSkill(guiLinker.autoSkillToggle.value);

													MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryContinuousBattleStartNormal);
												});
		}

		/// <summary>
		/// Daily-only counterpart of gevSweepNormal.
		/// </summary>
		public void gevSweepDaily()
		{
			if (false == guiLinker.isDailyDungeon)
			{
				return;
			}

			if (shouldStopContinuousBattle()) { return; }

			_account.checkMaxAmountAllProperties(()=> 
												{
													setAutoSkill(guiLinker.autoSkillToggle.value);
													MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryContinuousBattleStartDaily);
												});
		}

		/// <summary>
		/// The three difficulty handlers are ignored in daily mode and otherwise go through
		/// setMapConfigDifficulty, which refreshes only on a real change.
		/// </summary>
		public void gevDifficultyNormal()
		{
			if (guiLinker.isDailyDungeon) { return; }

			setMapConfigDifficulty(StageDifficulty.Normal);
		}

		public void gevDifficultyHard()
		{
			if (guiLinker.isDailyDungeon) { return; }

			setMapConfigDifficulty(StageDifficulty.Hard);
		}

		public void gevDifficultyVeryHard()
		{
			if (guiLinker.isDailyDungeon) { return; }

			setMapConfigDifficulty(StageDifficulty.VeryHard);
		}

		/// <summary>
		/// When auto skill is switched on without enough gold, the message is shown and closing it
		/// switches the toggle back off.
		/// </summary>
		public void gevUseAutoSkill()
		{
			if (guiLinker.autoSkillToggle.value && false == enoughGold(PropertyTable.autoSkillCost))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), (action) => 
												{
													guiLinker.autoSkillToggle.Set(false, true);
												});
			}
		}

		public void gevSelectParty1()
		{
			selectParty(PartyType.NormalParty1);
		}

		public void gevSelectParty2()
		{
			selectParty(PartyType.NormalParty2);
		}

		/// <summary>
		/// Does nothing unless a DialogWorldMap exists among this panel's parents. If one does, the
		/// help page root is pointed at this panel's root before the stage-entry help starts.
		/// </summary>
		public void gevHelp()
		{
			DialogWorldMap dlgWM = base.gameObject.GetComponentInParent<DialogWorldMap>();
			if (null != dlgWM)
			{
				dlgWM.changeHelpPageRoot(guiLinker.helpPageRoot);
				dlgWM.gevHelpTutorial_StageEnter();
			}
		}

		public void gevCharacterInfo()
		{
			MonoSingleton<DialogMenuManager>.instance.openInventory(_account.activeAvatar.dataCode, _supporterManager.selectedNormalPartyType, InfoTabType.InfoTab);
		}

		public void gevInventory()
		{
			MonoSingleton<DialogMenuManager>.instance.openInventory(_account.activeAvatar.dataCode, _supporterManager.selectedNormalPartyType, InfoTabType.BagTab);
		}

		public void gevSupporter()
		{
			MonoSingleton<DialogMenuManager>.instance.openSupporter(_supporterManager.selectedNormalPartyType);
		}

		public void gevPetManagement()
		{
			MonoSingleton<DialogMenuManager>.instance.openPetManagement(null);
		}

		/// <summary>
		/// Only one elemental popup is kept at a time. The loaded object is reparented under the
		/// help root, its scale is reset and the local position from before the reparent is
		/// restored.
		/// </summary>
		public void gevShowElementalPopup()
		{
			if (null != elementalHelp) { return; }

			GameObject elemPopObj = MonoSingleton<ResourceManager>.instance.loadGui(guiLinker.elementalHelpName);
			elementalHelp = elemPopObj.GetComponent<ElementalPopup>();
			assignElementalPopup(elementalHelp);

			var ts = elemPopObj.transform;
			var position = ts.localPosition;
			ts.parent = guiLinker.helpPageRoot.transform;
			ts.localScale = Vector.one3;
			ts.localPosition = position;
		}

		public void gevAutoSkillSetting()
		{
			MonoSingleton<AutoSkillSettingController>.instance.openAutoSkillSetting(this.transform.parent);
		}

		/// <summary>
		/// Saves the dialog event toggle to the account settings right away.
		/// </summary>
		public void gevSetShowDialogEvent()
		{
			Singleton<AccountSettingManager>.instance.setting.showDialogEvent = guiLinker.dialogEventToggle.value;
			Singleton<AccountSettingManager>.instance.save(false);
		}

		public void gevShowRewardList()
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_will_add_function"));
		}
		#endregion
	}
}
