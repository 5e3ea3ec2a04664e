/*
 * Drives the supporter detail panel: openSupporterInfo takes a supporter, builds its mini avatar
 * card, and fills the card gauge and skill slots. It also picks one of three evolve-button states
 * from the supporter's grade index. The gev handlers check card counts and ask the player to
 * confirm. For upgrades and rewards they then either send a server request when online or apply
 * the change locally when offline, and both paths end in the same result methods that update the
 * Account, the Supporter and the DialogEquipment. _supporter, _state and the cached skill
 * templates are shared across calls, so openSupporterInfo must run before any handler, and
 * setDialogEquipment before anything that refreshes or reloads the equipment dialog.
 */
using UnityEngine;
using System;
using UIWidgets;

using Pelteto;

namespace Pelteto
{
	public class SupporterEvolView : MonoBehaviour
	{
		//////////////////////////////////
		/// Common
		[SerializeField] CharacterStatusView characterStatusView;
		[SerializeField] SupporterSkillUI supporterSkillUI;
		[SerializeField] SupporterEvolUI supporterEvolUI;
		[SerializeField] DialogSkillTooltip skillToolTip;

		//////
		/// AvatarCard
		GameObject _avatarCardObject;
		/// <summary>
		/// Card component on _avatarCardObject; openCard passes that field by ref to
		/// GUIObject.activate each time a supporter is opened.
		/// </summary>
		AvatarCard _avatarCard;

		//////////////////////////////////
		/// EvolutionResultPopup
		[SerializeField] GameObject prefabDialogSupporterEvolutionResult;
		/// <summary>
		/// Result dialog and its GameObject, filled through the ref field by evolutionResult with
		/// the scene's DialogEquipment transform.
		/// </summary>
		GameObject _dialogSupporterEvolutionResultObj;
		DialogSupporterEvolutionResult _dialogSupporterEvolutionResult;

		//////////////////////////////////
		/// ExchangeCardsToEssencePopup
		[SerializeField] string prefabEssenceExchangeBundleName;
		/// <summary>
		/// Bundle name handed to GUIObject.activate by createExchangeToEssencePopup; the skill
		/// level-up popup below follows the same pattern.
		/// </summary>
		GameObject _exchangeToEssenceObject;
		ExchangeCardsToEssencePopup _exchangeToEssencePopup;

		//////////////////////////////////
		/// SupporterSkillLevelUp
		[SerializeField] string prefabSupporterSkillLevelUpBundleName;
		GameObject _supporterSkillLevelUpObject;
		SupporterSkillLevelUpPopup _supporterSkillLevelUpPopup;
		//////////////////////////////////
		///
		[SerializeField] Transform avatarCardStand;
		/// <summary>
		/// Set through setDialogEquipment; releasePartyMember, evolutionResult, revertToDefaultNpc
		/// and gevSetRepresentative dereference it directly, so it must be assigned before they
		/// run.
		/// </summary>
		DialogEquipment _dialogEquipment;
		Supporter _supporter;
		public Supporter supporter { get {return _supporter;} }

		/// <summary>
		/// Templates looked up while filling the skill slots and later handed to the tooltip; each
		/// is reset to null first so a supporter lacking that skill does not keep the previous
		/// supporter's template.
		/// </summary>
		SkillGroupTemplate _comboTemplate;
		SkillGroupTemplate _activeTemplate;
		SkillGroupTemplate _passiveTempate;

		/// <summary>
		/// Decides what the evolve button does in evolute; setSupporterEvolutionInfo picks the
		/// value from the supporter's grade index.
		/// </summary>
		enum evolutionState
		{
			gradeUp,
			evolution,
			reward,
		};
		/// <summary>
		/// Stays gradeUp until the first setSupporterEvolutionInfo call.
		/// </summary>
		evolutionState _state = evolutionState.gradeUp;

		public void setDialogEquipment(DialogEquipment dialogEquipment)
		{
			_dialogEquipment = dialogEquipment;
		}

		/// <summary>
		/// Order matters: popups left from the previous supporter are hidden first, and _supporter
		/// must be assigned before the info and skill setters, which read it. The as cast gives
		/// null for an AvatarBase that is not a Supporter.
		/// </summary>
		public void openSupporterInfo(AvatarBase avatarBase)
		{
			hidePopups();

			_supporter = avatarBase as Supporter;
			openCard(avatarBase);
			setSupporterEvolutionInfo();
			setSupporterSkillInfo();
			
			gevHideSkillInfo();
		}

		/// <summary>
		/// The member is removed only when the code is valid; the sound and the team view refresh
		/// run either way. The byte group index is cast straight to PartyType to pick the raid
		/// party.
		/// </summary>
		public void releasePartyMember(byte selectedGroupIndex, int slot, DataCode.Value focusSupporterCode)
		{
			if (DataCode.isValid(focusSupporterCode) == true) {
				RaidParty raidParty = Singleton<SupporterManager>.instance.getRaidParty((PartyType)selectedGroupIndex);
				raidParty.removeMember(focusSupporterCode);
			}

			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
			_dialogEquipment.refreshTeamInfoView();
		}

		/// <summary>
		/// Shows the reward item name and the card cost supporter_up, then on Yes asks the server
		/// when online and applies its returned consumption, or spends supporter_up cards locally
		/// when offline; both paths end in maxEvolutionReward.
		/// </summary>
		public void rewardSupporter()
		{
			DataCode.Value supporterCode = _supporter.dataCode;

			string reward = string.Format(L10n.getText("txt_msg_get_reward"), Colors.makeColorNGUIText(L10n.getDataCodeName(PropertyTable.supporterMaxRewardCode), Colors.level));
			string consum = Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_consume_card_count"), _supporter.npcTemplate.entry.supporter_up), Colors.xpColor);
			string cost = string.Format(L10n.getText("txt_msg_consume_card"), consum); // CARD : -200

			string msg = string.Format("{0}\n{1}", reward, cost);
            MonoSingleton<CommonMessageBox>.instance.showYesNo(msg, L10n.getText("txt_ui_reward"), string.Empty, delegate(MessageBoxAction actionType) {
				if (actionType == MessageBoxAction.Yes) {

					if (MonoSingleton<GameManager>.instance.isOnline == true) {
						reqMaxEvolutionReward((int)supporterCode);
					} else {
						maxEvolutionReward((ushort)_supporter.npcTemplate.entry.supporter_up);
					}
				}
			});
		}


		/// <summary>
		/// Fills the active and passive slots the same way: clear the name, look up the template
		/// only for a valid skill code, then set the icon and localized name. The name text doubles
		/// as the has-skill flag: an empty name disables both the button and its collider, so the
		/// slot cannot be tapped. Ends by filling the combo slot.
		/// </summary>
		void setSupporterSkillInfo()
		{
			_activeTemplate = null;
			supporterSkillUI.activeSkillName.text = string.Empty;
			if (DataCode.isValid(_supporter.npcTemplate.getSupportersActiveSkill())) {
				_activeTemplate = SkillGroupTable.instance.getTemplate(_supporter.npcTemplate.getSupportersActiveSkill());
				if (_activeTemplate != null) {
					KeyValue skillIconInfo = _activeTemplate.getSkillIconInfo();
					Gui.setSprite(supporterSkillUI.activeSkillSprite, skillIconInfo);
					string skillName = L10n.getDataCodeName(_activeTemplate.skillGroupCode);
					supporterSkillUI.activeSkillName.text = skillName;
				}
			}
			bool activeSkillExist = (string.IsNullOrEmpty(supporterSkillUI.activeSkillName.text) == false);
			supporterSkillUI.activeSkillBtn.enabled = activeSkillExist;
			supporterSkillUI.activeSkillBtn.GetComponent<Collider>().enabled = activeSkillExist;
			// Falls back to level 1 when there is no active skill, like the tooltip and
			// evolutionResult.
			supporterSkillUI.activeSkillLevel.text = "Lv" + (_supporter.activeSkill != null ? _supporter.activeSkill.level : 1);


			_passiveTempate = null;
			supporterSkillUI.passiveSkillName.text = string.Empty;
			if (DataCode.isValid(_supporter.npcTemplate.getSupportersPassiveSkill())) {
				_passiveTempate = SkillGroupTable.instance.getTemplate(_supporter.npcTemplate.getSupportersPassiveSkill());
				if (_passiveTempate != null) {
					KeyValue skillIconInfo = _passiveTempate.getSkillIconInfo();
					Gui.setSprite(supporterSkillUI.passiveSkillSprite, skillIconInfo);
					string skillName = L10n.getDataCodeName(_passiveTempate.skillGroupCode);
					supporterSkillUI.passiveSkillName.text = skillName;
				}
			}
			bool passiveSkillExist = (string.IsNullOrEmpty(supporterSkillUI.passiveSkillName.text) == false);
			supporterSkillUI.passiveSkillBtn.enabled = passiveSkillExist;
			supporterSkillUI.passiveSkillBtn.GetComponent<Collider>().enabled = passiveSkillExist;
			
			setSupporterSkillComboInfo();
		}
		
		/// <summary>
		/// Only the template is reset here; the combo sprite and name are written only when a
		/// template is found.
		/// </summary>
		void setSupporterSkillComboInfo()
		{
			_comboTemplate = null;
			if (DataCode.isValid(_supporter.npcTemplate.getSupportersComboSkill())) {
				_comboTemplate = SkillGroupTable.instance.getTemplate(_supporter.npcTemplate.getSupportersComboSkill());
				if (_comboTemplate != null) {
					KeyValue skillIconInfo = _comboTemplate.getSkillIconInfo();
					Gui.setSprite(supporterSkillUI.comboSkillSprite, skillIconInfo);
					string skillName = L10n.getDataCodeName(_comboTemplate.skillGroupCode);
					supporterSkillUI.comboSkillName.text = skillName;
				}
			}
		}

		/// <summary>
		/// Applies an evolution to npcCode and spends consumption cards. Order is needed:
		/// setBeforeInfo captures the supporter before the Account and the Supporter change, and
		/// setAfterInfo reads it only after evolute and decreaseCardCount.
		/// </summary>
		void evolutionResult(DataCode.Value npcCode, ushort consumption)
		{
			DialogEquipment dialog = GameObject.FindObjectOfType<DialogEquipment>();
			_dialogSupporterEvolutionResult = GUIObject.activate<DialogSupporterEvolutionResult>(ref _dialogSupporterEvolutionResultObj, prefabDialogSupporterEvolutionResult, dialog.transform);

			// 완료 블럭
			_dialogSupporterEvolutionResult.setReloadAvatar( ()=> {
				// Runs when the result dialog calls back, reloading whichever supporter _supporter
				// holds at that moment.
				_dialogEquipment.reloadAvatar(_supporter.dataCode);
			});
			
			// 진화 전 정보 셋팅
			_dialogSupporterEvolutionResult.setBeforeInfo(_supporter);

			//진화
			DataCode.Value evolvedNpcCode = npcCode;
			// Built before evolute and decreaseCardCount, so it carries the new NPC code together
			// with the card count from before spending.
			Pelteto.Protocol.SupporterInfo tempParameter = new Pelteto.Protocol.SupporterInfo(_supporter, (uint)evolvedNpcCode, (ushort)_supporter.cardCount, (ushort)(_supporter.activeSkill != null ? _supporter.activeSkill.level : 1));

			Singleton<Account>.instance.evolveSupporter(evolvedNpcCode, _supporter.dataCode);
			Singleton<Account>.instance.updateSupporter(tempParameter);
			
			_supporter.evolute(evolvedNpcCode, _dialogEquipment.baseCharacter);
			_supporter.decreaseCardCount(consumption);

			// 진화 후 정보 셋팅
			_dialogSupporterEvolutionResult.setAfterInfo(_supporter);
		}
		/// <summary>
		/// Spends the reward cards, then reopens the panel so the gauge and button state are
		/// recomputed from the new count, and finally calls updatePost on the game info UI.
		/// </summary>
		void maxEvolutionReward(ushort consumption)
		{ 
			_supporter.decreaseCardCount(consumption);

			openSupporterInfo(_supporter);

			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_post_send_reward"), null);
			MonoSingleton<DialogMenuManager>.instance.gameInfoUI.updatePost();
		}

		/// <summary>
		/// Passes the cached card object by ref with avatarCardStand, then shows avatarBase with
		/// PartyType.None.
		/// </summary>
		void openCard(AvatarBase avatarBase)
		{
			_avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", avatarCardStand);
			_avatarCard.setAvatarCard(avatarBase, false, PartyType.None, true);
		}

		void setSupporterEvolutionInfo()
		{
			// Reward once the grade index has passed the max grade: with max grade 10, groupIndex
			// 10 gives 11 > 10. Otherwise an index divisible by 5 (0, 5) selects evolution and any
			// other index selects gradeUp; for example groupIndex 7 is gradeUp.
			if (_supporter.groupIndex + 1 > ContentHelper.Supporter.getMaxGrade(_supporter.supporterId)) {
				_state = evolutionState.reward;
				supporterEvolUI.evolBtnLabel.text = L10n.getText("txt_ui_reward");
			} else if ( _supporter.groupIndex % 5 == 0 ) {
				_state = evolutionState.evolution;
				supporterEvolUI.evolBtnLabel.text = L10n.getText("txt_ui_gradeup");
			} else {
				_state = evolutionState.gradeUp;
				supporterEvolUI.evolBtnLabel.text = L10n.getText("txt_ui_evolution");
			}

			//진화 카드 현황
			NpcTemplate npcTemplate = _supporter.npcTemplate;
			supporterEvolUI.supporterCardAmount.text = string.Format("{0} / {1}", L10n.toIntString(_supporter.cardCount), L10n.toIntString(npcTemplate.entry.supporter_up));
			// Float division fills the gauge: 150 cards against supporter_up 200 gives 0.75, and
			// counts above the requirement give values over 1.
			supporterEvolUI.supporterCardRatio.value = (float)_supporter.cardCount / npcTemplate.entry.supporter_up;
			
			//진화 카드 수가 서포터의 승급에 필요한 수치보다 클 때 아이콘 빛나도록 설정
			bool bEvoluteAble = _supporter.cardCount >= npcTemplate.entry.supporter_up;
			// evoluteAble can light only in the two upgrade states and newIcon only in reward, so
			// at most one of them shows.
			supporterEvolUI.evoluteAble.SetActive(bEvoluteAble && (_state == evolutionState.gradeUp || evolutionState.evolution == _state));
			supporterEvolUI.newIcon.SetActive(bEvoluteAble && evolutionState.reward == _state);

			//대표 서포터 설정 가능 상태 출력
			supporterEvolUI.activateRepresentativeButton(!(Singleton<Account>.instance.isRepresentativeSupporter(_supporter)));
		}


		/// <summary>
		/// Dispatches on the _state left by the last setSupporterEvolutionInfo; gevEvolveSupporter
		/// calls this only after its card check passes.
		/// </summary>
		void evolute()
		{
			if (_supporter == null)
				return;

			switch (_state)
			{
				case evolutionState.evolution:
					evoluteSupporter();
				break;

				case evolutionState.gradeUp:
					gradeUpSupporter();
				break;

				case evolutionState.reward:
					rewardSupporter();
				break;
			}
		}

		/// <summary>
		/// Used for the evolution state: shows the grade step (for example grade 5 ▶ 6) and the
		/// card cost, then charges gold through the pay box. The server request passes isClassUp 1;
		/// offline it takes supporterCode + 1 as the next code and spends supporter_up cards.
		/// </summary>
		void evoluteSupporter()
		{
			DataCode.Value supporterCode = _supporter.dataCode;
			int grade = NpcCode.getNpcGroupIndex(supporterCode);

			string evolve = string.Format("{0} ▶ {1}", NpcCode.getGradeTextWithStar(grade), NpcCode.getGradeTextWithStar(grade + 1));
			string consum = Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_consume_card_count"), _supporter.npcTemplate.entry.supporter_up), Colors.xpColor);
			string cost = string.Format(L10n.getText("txt_msg_consume_card"), consum); // CARD : -200

			//  진화 시 필요한 골드 비용
			uint neededGold = 0;
			
			// The gold cost is keyed by the current grade tier; a grade not listed here leaves
			// neededGold at 0.
			switch (NpcCode.getNpcGrade(grade))
			{
				case Pelteto.ItemGrade.Value.Normal:
					neededGold = PropertyTable.costNpcPromotionMasterpiece;
				break;

				case Pelteto.ItemGrade.Value.Masterpiece:
					neededGold = PropertyTable.costNpcPromotionRelic;
				break;

				case Pelteto.ItemGrade.Value.Artifact:
					neededGold = PropertyTable.costNpcPromotionLegend;
				break;

				case Pelteto.ItemGrade.Value.Legend:
					neededGold = PropertyTable.costNpcPromotionMythic;
				break;
			}
			
			string msg = string.Format("{0}\n{1}\n{2}", evolve, L10n.getText("txt_msg_do_evolute"), cost);

			MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Gold, neededGold, L10n.getText("txt_ui_gradeup_supporter"), msg, delegate(PaymentMessageBoxAction actionType) {
				if (actionType == PaymentMessageBoxAction.Yes) {

					if (MonoSingleton<GameManager>.instance.isOnline == true) {
						reqUpgradeSupporter((int)supporterCode, grade, 1);
					} else {
						evolutionResult(supporterCode + 1, (ushort)_supporter.npcTemplate.entry.supporter_up);
					}
				}
			}, null);
		}

		/// <summary>
		/// Same flow as evoluteSupporter, but confirms with a plain yes/no box, charges no gold
		/// here, and sends isClassUp 0.
		/// </summary>
		void gradeUpSupporter()
		{
			DataCode.Value supporterCode = _supporter.dataCode;
			int grade = NpcCode.getNpcGroupIndex(supporterCode);

			string evolve	= string.Format("{0} ▶ {1}", NpcCode.getGradeTextWithStar(grade), NpcCode.getGradeTextWithStar(grade + 1));
			string consum	= Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_consume_card_count"), _supporter.npcTemplate.entry.supporter_up), Colors.xpColor);
			string cost		= string.Format(L10n.getText("txt_msg_consume_card"), consum); // CARD : -200
								
			string msg = string.Format("{0}\n{1}\n{2}", evolve, L10n.getText("txt_msg_do_gradeup"), cost);

			MonoSingleton<CommonMessageBox>.instance.showYesNo(msg, L10n.getText("txt_ui_evolution"), string.Empty, delegate(MessageBoxAction actionType) {
				if (actionType == MessageBoxAction.Yes) {

					if (MonoSingleton<GameManager>.instance.isOnline == true) {
						reqUpgradeSupporter((int)supporterCode, grade, 0);
					} else {
						evolutionResult(supporterCode + 1, (ushort)_supporter.npcTemplate.entry.supporter_up);
					}
				}
			});
		}

		/// <summary>
		/// Passes the cached object by ref with the bundle name and the scene's DialogEquipment
		/// transform, then gives the popup the stored DialogEquipment and this supporter's code.
		/// </summary>
		void createExchangeToEssencePopup()
		{
			DialogEquipment dialog = GameObject.FindObjectOfType<DialogEquipment>();
			_exchangeToEssencePopup = GUIObject.activate<ExchangeCardsToEssencePopup>(ref _exchangeToEssenceObject, prefabEssenceExchangeBundleName, dialog.transform);
			_exchangeToEssencePopup.setDialogEquipment(_dialogEquipment);
			_exchangeToEssencePopup.setTargetAvatar(_supporter.dataCode);
		}

		void createSupporterSkillLevelUpPopup()
		{
			DialogEquipment dialog = GameObject.FindObjectOfType<DialogEquipment>();
			_supporterSkillLevelUpPopup = GUIObject.activate<SupporterSkillLevelUpPopup>(ref _supporterSkillLevelUpObject, prefabSupporterSkillLevelUpBundleName, dialog.transform);
			_supporterSkillLevelUpPopup.setDialogEquipment(_dialogEquipment);
			_supporterSkillLevelUpPopup.setTargetAvatar(_supporter.dataCode);
		} 

		/// <summary>
		/// The null checks cover popups never created; they are only deactivated, not destroyed,
		/// and their fields keep the references.
		/// </summary>
		void hidePopups()
		{
			if (null != _exchangeToEssencePopup)
				_exchangeToEssencePopup.gameObject.SetActive(false);
			
			if (null != _supporterSkillLevelUpPopup)
				_supporterSkillLevelUpPopup.gameObject.SetActive(false);
		}

		/// <summary>
		/// Applies a successful grade reset: the supporter returns to its base NPC code, and the
		/// Account receives a card count raised by result.card (150 held plus 300 returned gives
		/// 450). result.cost is pushed as gold spent, and the avatar is reloaded.
		/// </summary>
		void revertToDefaultNpc(Pelteto.Protocol.SupporterGradeInitializationdResult result)
		{
			DataCode.Value defaultNpcCode = _supporter.getBaseNpcCode();
			DataCode.Value supporterCode = _supporter.dataCode;
			Pelteto.Protocol.SupporterInfo tempParameter = new Pelteto.Protocol.SupporterInfo(_supporter, (uint)defaultNpcCode, (ushort)(_supporter.cardCount + result.card), (ushort)(_supporter.activeSkill != null ? _supporter.activeSkill.level : 1));
			Singleton<Account>.instance.evolveSupporter(defaultNpcCode, supporterCode);
			Singleton<Account>.instance.updateSupporter(tempParameter);

			_supporter.evolute(defaultNpcCode, _dialogEquipment.baseCharacter);

			MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, (uint)result.cost);

			_dialogEquipment.reloadAvatar(_supporter.dataCode);
		}

#region Requests
		/// <summary>
		/// Server callback for the reset request; failures go to requestErrorAction with the retry
		/// callback supplied by the session.
		/// </summary>
		void ackInitializeSupporterGrade(RequestResultCode result, Pelteto.Protocol.SupporterGradeInitializationdResult value, System.Action retryCallback)
		{
			if (SessionManager.isOK(result) == true) {
				revertToDefaultNpc(value);
			} else {
				MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
			}
		}

		/// <summary>
		/// On success applies the server's npcCode and consumption through evolutionResult, counts
		/// one EvoluteSupporterCount quest step, and records gold spent only when cost is non-zero.
		/// </summary>
		void reqUpgradeSupporter(int supporterId, int nowGrade, int isClassUp)
		{
			MonoSingleton<SessionManager>.instance.upgradeSupporter(Singleton<Account>.instance.id, supporterId, nowGrade, isClassUp, delegate(RequestResultCode requestResultCode, Pelteto.Protocol.SupporterUpgradeResult value, System.Action retryCallback)
			{
				if (SessionManager.isOK(requestResultCode) == true)
				{
					evolutionResult(value.npcCode, value.consumption);
					Singleton<Account>.instance.questMgr.addCount(Pelteto.QuestTargetType.EvoluteSupporterCount, 1);

					if (value.cost != 0) {
						MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, (uint)value.cost);
					}

				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		/// <summary>
		/// Uses the upgradeSupporter overload whose callback yields SupporterMaxRewardResult;
		/// success spends consumptionCount cards and also counts an EvoluteSupporterCount step.
		/// </summary>
		void reqMaxEvolutionReward(int supporterId)
		{
			MonoSingleton<SessionManager>.instance.upgradeSupporter(Singleton<Account>.instance.id, supporterId, delegate(RequestResultCode requestResultCode, Pelteto.Protocol.SupporterMaxRewardResult value, System.Action retryCallback)
			{
				if (SessionManager.isOK(requestResultCode) == true)
				{
					maxEvolutionReward(value.consumptionCount);
					Singleton<Account>.instance.questMgr.addCount(Pelteto.QuestTargetType.EvoluteSupporterCount, 1);
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		/// <summary>
		/// Sends the current supporter's code; the answer arrives in ackInitializeSupporterGrade.
		/// </summary>
		void reqInitializeSupporterGrade()
		{
			MonoSingleton<SessionManager>.instance.initializeSupporterGrade(Singleton<Account>.instance.id, (uint)_supporter.dataCode, ackInitializeSupporterGrade);
		}
#endregion

#region GameEventListener
		/// <summary>
		/// Tooltip handlers share skillToolTip: combo and passive always show evolution level 1,
		/// while active uses the active skill's level when present. Each passes the template cached
		/// by the last openSupporterInfo, which may be null.
		/// </summary>
		public void gevShowComboSkillInfo() 
		{
			int skillEvolutionLevel = 1;
			skillToolTip.displaySupporterSkill(SkillCategory.Value.Combo, _comboTemplate, _supporter.currentLevel, skillEvolutionLevel);
			skillToolTip.gameObject.SetActive(true);
		}

		public void gevShowActiveSkillInfo() 
		{
			int skillEvolutionLevel = 1;
			if (_supporter.activeSkill != null)
				skillEvolutionLevel = _supporter.activeSkill.level;
			
			skillToolTip.displaySupporterSkill(SkillCategory.Value.Active, _activeTemplate, _supporter.currentLevel, skillEvolutionLevel);
			skillToolTip.gameObject.SetActive(true);
		}

		public void gevShowPassiveSkillInfo() 
		{
			skillToolTip.displaySupporterSkill(SkillCategory.Value.Passive, _passiveTempate, _supporter.currentLevel, 1);
			skillToolTip.gameObject.SetActive(true);
		}

		public void gevHideSkillInfo() 
		{ 
			skillToolTip.gameObject.SetActive(false); 
		}

		/// <summary>
		/// Gatekeeper for the evolve button: with fewer cards than supporter_up it only reports the
		/// shortfall, worded for reward or evolution by _state, and returns. For example, 200 - 150
		/// gives 50 missing cards. Otherwise it calls evolute.
		/// </summary>
		public void gevEvolveSupporter()
		{  
			if (_supporter.cardCount < _supporter.npcTemplate.entry.supporter_up)
			{
				uint requiredCardCount	= _supporter.npcTemplate.entry.supporter_up - (uint)_supporter.cardCount;
				ItemGrade.Value grade		= NpcCode.getNpcGrade(NpcCode.getNpcGroupIndex(_supporter.dataCode));
				Color color	= Colors.getGradeColor(grade);
				string szName	= Colors.makeColorNGUIText(L10n.getDataCodeName(_supporter.dataCode), color);

				if (_state == evolutionState.reward)
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_cant_reward_cardcount_2"), szName, requiredCardCount.ToString()), null);	// 리워드 지급 가능 카드 갯수가 부족합니다.
				}
				else
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_cant_evolute_cardcount_2"), szName, requiredCardCount.ToString()), null);	//  진화 가능 카드 갯수가 부족합니다.
				}

				return;
			}
		
			evolute();
		}

		/// <summary>
		/// Looks up the DialogEquipment in the scene rather than using _dialogEquipment.
		/// </summary>
		public void gevEvolveSupporterHelpPage()
		{
			DialogEquipment dialog = GameObject.FindObjectOfType<DialogEquipment>();
			dialog.helpTutorial_EvolveSupporter();
		}
			
		/// <summary>
		/// Opens the exchange popup only when the supporter reports it can exchange; otherwise
		/// shows a warning with the name in its grade color.
		/// </summary>
		public void gevExchangeToEssence()
		{
			if (_supporter.exchangableCurrentAvatarToEssence() == false) {
				DataCode.Value supporterCode	= _supporter.dataCode;
				ItemGrade.Value grade 		= NpcCode.getNpcGrade(NpcCode.getNpcGroupIndex(supporterCode));
				Color color = Colors.getGradeColor(grade);
				string szName = Colors.makeColorNGUIText(L10n.getDataCodeName(supporterCode), color);
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_warning_essence_not_enough_cards"), szName), null);
				return;
			}
			
			//에센스 변환 //Card CNT -> Essence CNT
			createExchangeToEssencePopup();
		}

		/// <summary>
		/// No card check here; the popup receives this supporter's code.
		/// </summary>
		public void gevShowSkillLevelUpUI()
		{
			createSupporterSkillLevelUpPopup();
		}

		/// <summary>
		/// A count of 0 or less means nothing to revert, and only a warning is shown. Otherwise the
		/// gold price comes from the grade of the current NPC code, and the message lists the name,
		/// current grade, base grade and cards returned. Yes sends the reset request.
		/// </summary>
		public void gevRevertEvolvedCards()
		{
			int revertCards = _supporter.getExpectCountEvolvedCardsRevert();
			if (0 >= revertCards) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_warning_supporter_not_evolved"), null);
				return;
			}

			uint neededGold = (uint)ContentHelper.Supporter.getRevertCostSupporterEvolve(NpcCode.getNpcGrade(_supporter.npcTemplate.npcCode));

			MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Gold, neededGold, L10n.getText("txt_supporter_evolve_revert_cards"),
				string.Format(L10n.getText("txt_supporter_evolve_revert_cards_desc"),
					L10n.getDataCodeName(_supporter.dataCode),
					NpcCode.getGradeText(NpcCode.getNpcGroupIndex(_supporter.dataCode)),
					NpcCode.getGradeText(NpcCode.getNpcGroupIndex(_supporter.getBaseNpcCode())),
					revertCards
				),
				delegate(PaymentMessageBoxAction actionType) {
					if (actionType == PaymentMessageBoxAction.Yes) {
						reqInitializeSupporterGrade();
					}
				}, null);
		}

		/// <summary>
		/// The callback refreshes the representative button, passing false once this supporter is
		/// the representative, and reloads the avatar.
		/// </summary>
		public void gevSetRepresentative()
		{
			Singleton<Account>.instance.setRepresentative(_supporter, () => {
				supporterEvolUI.activateRepresentativeButton(!(Singleton<Account>.instance.isRepresentativeSupporter(_supporter)));
				_dialogEquipment.reloadAvatar(_supporter.dataCode);
			});
		}
#endregion GameEventListener
	}
}
