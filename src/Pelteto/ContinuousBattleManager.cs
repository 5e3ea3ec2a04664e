/*
 * Runs the repeated-battle mode. It keeps one option object whose fields callers copy in, counts
 * battles on the active avatar and works out why a run must stop. getStopReson remembers the first
 * reason it finds: while stopReson is not None it returns that value without checking again, until
 * resetStopReson clears it. showStopReason gets that reason, shows the matching message box and
 * clears the stored reason. It may then vibrate the device, and it applies screen dimming. Init
 * keeps the manager alive across scene loads.
 */
using UnityEngine;
using System;

namespace Pelteto {
	/// <summary>
	/// The auto-skill flag only counts while activated is true, because isUseAutoSkill returns
	/// false otherwise.
	/// </summary>
	public class ContinuousBattleOption
	{
		public bool activated;
		public int difficulty;
		public bool useAutoSkill;
	}

	public class ContinuousBattleManager : MonoSingleton<ContinuousBattleManager> {
		/// <summary>
		/// getStopReson never picks PlayerDied itself, so it can only be stored through
		/// setStopReson.
		/// </summary>
		public enum StopResonType {
			None			= 0,
			PlayerDied		= 1,
			FullEquipment	= 2,
			FullPrefix		= 3,
			NotEnoughFatigue= 4,
			MaxPlayCount	= 5,
			NotEnoughGold	= 6,
			AppearHiddenStage= 7,
		}
		/// <summary>
		/// Stored reason that getStopReson returns unchanged until it is reset.
		/// </summary>
		public StopResonType stopReson{ get; private set;}

		/// <summary>
		/// getContinuousBattleOption hands out this same instance, so a caller that edits it
		/// changes the manager's state directly.
		/// </summary>
		private ContinuousBattleOption continuousBattleOption = new ContinuousBattleOption();

		public override void Init()
		{
			DontDestroyOnLoad( this );
		}		

		/// <summary>
		/// Copies the three fields instead of keeping the caller's object, so later edits to that
		/// object have no effect here.
		/// </summary>
		public void setContinuousBattleOption(ContinuousBattleOption option)
		{
			continuousBattleOption.activated = option.activated;
			continuousBattleOption.difficulty = option.difficulty;
			continuousBattleOption.useAutoSkill = option.useAutoSkill;
		}

		public void increaseContinuousBattleCount(int increaseAmount = 1) {
			Avatar player = Account.instance.activeAvatar;
			player.addContinuousBattleCount(increaseAmount);
		}

		public void resetContinuousBattleCount() {
			// This is cleared even when the count is already zero and the avatar reset below is
			// skipped.
			GameManager.instance.dailyBattleStart = DateTime.MinValue;

			Avatar player = Account.instance.activeAvatar;
			if(player.continuousBattleCount == 0) {
				return;
			}

			player.resetContinuousBattleCount();
		}

		/// <summary>
		/// A null template means the run cannot continue. For example, fatigue 5 with an entry cost
		/// of 6 returns false, and fatigue 6 returns true.
		/// </summary>
		public bool canConinueByFatigue(SceneTemplate sceneTemplate) {
			if(sceneTemplate == null) {
				return false;
			}

			if(Account.instance.activeAvatar.fatigue < sceneTemplate.enterFatigueCost) {
				return false;
			}
			return true;
		}

		public bool canContinueByMaxCount() {
			// The limit comes from the property table. With a limit of 10, a count of 10 already
			// stops the run.
			if(Account.instance.activeAvatar.continuousBattleCount >=  (long)PropertyTable.getUint32("count.max.ContinuousBattle.Count")) {
				return false;
			}			
			return true;
		}

		public bool canContinueByGold() {
			// Gold is checked against the auto-skill cost.
			if(!Account.instance.hasEnoughGold( PropertyTable.autoSkillCost )) {
				return false;
			}
			return true;
		}

        public void setStopReson(StopResonType type)
        {
            stopReson = type;
        }

		public void resetStopReson() {
			stopReson = StopResonType.None;
		}

		/// <summary>
		/// Checks run in a fixed priority: full equipment, full prefix, fatigue, play count, gold,
		/// then hidden stage. The first reason that matches is stored, so later calls return it
		/// unchanged. A null template skips the fatigue check.
		/// </summary>
		public StopResonType getStopReson(SceneTemplate sceneTemplate, bool appearHiddenStage) {
			if(StopResonType.None != stopReson) {
				return stopReson;
			}

			var account = Account.instance;
			if(account.isFullEquip()) {
				stopReson = StopResonType.FullEquipment;
			}
			else if(account.isFullPrefix()) {
				stopReson = StopResonType.FullPrefix;
			}
			else if(sceneTemplate != null && !canConinueByFatigue( sceneTemplate ) ) {
				stopReson = StopResonType.NotEnoughFatigue;
			}
			else if(!canContinueByMaxCount()) {
				stopReson = StopResonType.MaxPlayCount;
			}
			else if(isUseAutoSkill() && !canContinueByGold() ) {
				stopReson = StopResonType.NotEnoughGold;
			}
			else if(Settings.isBattleStopByHiddenStageOn() && appearHiddenStage) {
				stopReson = StopResonType.AppearHiddenStage;
			}
			return stopReson;
		}

		public void resetContinuousBattleOption() {
			continuousBattleOption.activated = false;
			continuousBattleOption.difficulty = 0;
			continuousBattleOption.useAutoSkill = false;
		}

		public ContinuousBattleOption getContinuousBattleOption() {
			return continuousBattleOption;
		}

		public bool isContinuousBattle() {
			return continuousBattleOption.activated;
		}

		public int getContinuousBattleDifficulty() {
			return continuousBattleOption.difficulty;
		}

		public void setContinuousBattleDifficulty(int difficulty) {
			continuousBattleOption.difficulty = difficulty;
		}

		public bool isUseAutoSkill() {
			if(false == continuousBattleOption.activated) {
				return false;
			}
			return continuousBattleOption.useAutoSkill;
		}

		public void showStopReason() {			
			var account = Account.instance;
			var supporterManager = SupporterManager.instance;

			// Passing null and false skips the fatigue and hidden-stage checks. Only a reason
			// stored earlier, or the equipment, prefix, count or gold checks, can show here.
			StopResonType stopReson = getStopReson(null, false);
			if(StopResonType.None == stopReson) {
				return;
			}

			if(stopReson == StopResonType.PlayerDied) {
				CommonMessageBox.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_player_died"), L10n.getText("txt_msg_discontinued_continuous_battle")), null);
			}
			else if(stopReson == StopResonType.FullEquipment) {
				// Answering Yes opens the inventory on the bag tab. FullPrefix below opens the
				// prefix tab.
				CommonMessageBox.instance.showYesNo(L10n.getText("txt_msg_full_inven_equip_prefix"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty,
					(MessageBoxAction actionType ) => {
						if(actionType == MessageBoxAction.Yes) {
							DialogMenuManager.instance.openInventory(account.activeAvatar.dataCode, supporterManager.selectedNormalPartyType, InfoTabType.BagTab);
						}
					});
			}
			else if(stopReson == StopResonType.FullPrefix) {
				CommonMessageBox.instance.showYesNo(L10n.getText("txt_msg_full_prefix"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty,
					(MessageBoxAction actionType ) => {
						if(actionType == MessageBoxAction.Yes) {
							DialogMenuManager.instance.openInventory(account.activeAvatar.dataCode, supporterManager.selectedNormalPartyType, InfoTabType.PrefixTab);
						}
					});
			}
			else if(stopReson == StopResonType.NotEnoughFatigue) {
				CommonMessageBox.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_not_enough_fatigue"), L10n.getText("txt_msg_discontinued_continuous_battle")), null);
			}
			else if(stopReson == StopResonType.MaxPlayCount) {
				CommonMessageBox.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_complete_continuous_count"), L10n.getText("txt_msg_discontinued_continuous_battle")), null);
			}
			else if(stopReson == StopResonType.NotEnoughGold) {
				CommonMessageBox.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_not_enough_gold"), L10n.getText("txt_msg_discontinued_continuous_battle")), null);
			}
			else if(stopReson == StopResonType.AppearHiddenStage) {
				CommonMessageBox.instance.showOk(string.Format("{0}\n{1}", L10n.getText("txt_msg_appear_hidden_stage"), L10n.getText("txt_msg_discontinued_continuous_battle")), null);
			}
			// The local copy shadows the property, so the vibration check below still sees the
			// reason that was just shown.
			resetStopReson();

			// && binds tighter than ||. The device vibrates when the hidden-stage alarm is on and
			// the reason was a hidden stage, or whenever the battle alarm is on, for any reason.
			if(Settings.isHiddenStageAlarmOn() && StopResonType.AppearHiddenStage == stopReson || Settings.isContinuousBattleAlarmOn()) {
				Handheld.Vibrate();
			}
			// Reached only when there was a stop reason.
			Mobile.setScreenDimmingBySettings();
		}
	}
}
