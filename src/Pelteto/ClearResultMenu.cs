/*
 * Shows the post-battle result screen and routes the player onward. A caller first invokes one of
 * the updateReward* methods, which records the result type and reward, lays out the buttons and
 * builds the needed panels hidden. showDialogEvent or play then starts the dim fade and, after 0.5
 * s, the reward reveal. The reveal leads to showClearRankReport, which activates the prebuilt
 * panels. Their animation or exp callbacks end in doAfterRewardEvent, which applies level and
 * clear bookkeeping and, during continuous battle, starts a 3-second retry countdown or quits. The
 * gev* button handlers hide the menu, set GameManager.playTryType and quit to a lobby sub-screen
 * chosen by _resultType.
 */
using System.Collections;
using System.Collections.Generic;
using Pelteto.Multi;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Each panel is kept as a GameObject field plus its component field. Both are filled by
	/// GUIObject.activate, which takes the object field by ref so it can assign it.
	/// </summary>
	public class ClearResultMenu : MonoBehaviour
	{
		/// <summary>
		/// Hidden by every updateReward* method and shown again only in doAfterRewardEvent, so the
		/// menu buttons appear after the reward sequence has played.
		/// </summary>
		[SerializeField]
		private GameObject menuBtns;

		[SerializeField]
		private GUIResultBtns guiBtns;

		/// <summary>
		/// Shortcut to the reward tooltip. It is shown only while the reward is equipable and
		/// hasItem still finds it in the inventory.
		/// </summary>
		[SerializeField]
		private GameObject rewardEquipItemButton;

		/// <summary>
		/// Parent transform for the reward icon that isRewardItemEquipable creates.
		/// </summary>
		[SerializeField]
		private Transform itemIcon;

		private InventoryItemIcon _inventoryItemIcon;

		private GameObject _inventoryItemIconObject;

		private GameObject _clearRankReportObject;

		private ClearRankReport _clearRankReport;

		private GameObject _clearRankTowerObject;

		private ClearRankTower _clearRankTower;

		private GameObject _clearResultTotalWarObject;

		private ClearResultTotalWar _clearResultTotalWar;

		private GameObject _clearResultGuildTotalWarObject;

		private ClearResultGuildTotalWar _clearResultGuildTotalWar;

		private GameObject _expGainWindowObject;

		private ExpGainWindow _expGainWindow;

		private GameObject _expGainWindowTotalWarObject;

		private ExpGainWindowTotalWar _expGainWindowTotalWar;

		private GameObject _itemboxGotchaObject;

		private DialogItemboxGotcha _dialogItemboxGotcha;

		private GameObject _summonSupporterObject;

		private DialogSummonSupporter _dialogSummonSupporter;

		/// <summary>
		/// Parent for the multi-play raid exp panel, which is placed here instead of under this
		/// menu's transform.
		/// </summary>
		[SerializeField]
		private Transform _raidExpGainRoot;

		private GameObject _raidExpGainObject;

		private RaidExpGain _raidExpGain;

		/// <summary>
		/// Daily dungeon gold panel. It becomes visible when ClearRankReport raises
		/// eventShowExpGain, which setDailyRewardGold points at showDailyGold.
		/// </summary>
		[SerializeField]
		private GameObject _dailyGoldObject;

		[SerializeField]
		private UILabel _dailyGoldLabel;

		/// <summary>
		/// Dims the scene behind the result screen. beginBattleReport fades it up to 0.7 and
		/// endBattleReport fades it back to 0.
		/// </summary>
		[SerializeField]
		private UISprite dimSprite;

		/// <summary>
		/// Plays the "CountDown" clip during the 3-second waits. Setting the clip speed to 0
		/// freezes it while the stop prompt is open.
		/// </summary>
		[SerializeField]
		private Animation countDownAnimation;

		[SerializeField]
		private GameObject stopCountDownBtn;

		/// <summary>
		/// The label text is reset to the stage text on every setBtns call, and the Tower layout
		/// swaps it for the floor text.
		/// </summary>
		[SerializeField]
		private UILabel nextStageBtn;

		/// <summary>
		/// Copied from StageClearResult.isRecycled, and only in updateRewardNormal. When true,
		/// waitAndShowReward shows the dummy item box instead of the real reward.
		/// </summary>
		private bool _isAutoAssemlbled;

		/// <summary>
		/// Item code shown in the dummy box, with a count of 0.
		/// </summary>
		private DataCode.Value _dummyItemDataCode;

		/// <summary>
		/// Set only through setMenu, so it stays null for Tower, TotalWar, GuildTotalWar and
		/// MultiPlayRaid results. runHiddenStageDialogEvent checks for null. showItemboxGotchaDummy
		/// relies on it, which is possible only because _isAutoAssemlbled is set solely by
		/// updateRewardNormal, and that method calls setMenu.
		/// </summary>
		private BaseClearResult _clearResult;

		/// <summary>
		/// Reward read by showRewardedItem. It is set by setMenu, updateRewardDailyDungeon and
		/// updateRewardMultiPlayRaid.
		/// </summary>
		private ItemInfo _itemInfo;

		/// <summary>
		/// Chooses the button layout in setBtns, the reveal path and the destination of every gev*
		/// handler. It keeps its default value until an updateReward* method runs.
		/// </summary>
		private StageType.Value _resultType;

		/// <summary>
		/// Seconds accumulated by waitAndRetryStage. retryStage and gotoMultiRaidLobby reset it,
		/// but resumeCountDown does not, so a paused countdown continues from where it stopped.
		/// </summary>
		private float _countDownTime;

		/// <summary>
		/// Handle that stopCountDown needs to halt the wait. It also receives the multi-raid wait
		/// coroutine from gotoMultiRaidLobby.
		/// </summary>
		private Coroutine _waitAndRetryStageCoroutine;

		/// <summary>
		/// Comes from the showHiddenButton argument. It shows hiddenStageBtn in the Mission layout,
		/// is passed to getStopReson, and selects the tutorial branch in doAfterRewardEvent.
		/// </summary>
		private bool activatedHiddenStage;

		/// <summary>
		/// Inventory item behind the reward. showItemboxGotcha takes it from the item box dialog,
		/// and setItemInfo builds it from ItemInfo. The tooltip and the equip button need it to be
		/// non-null.
		/// </summary>
		private InventoryItem _rewardItem;

		private ItemTooltip _rewardItemTooltip;

		/// <summary>
		/// Set by isRewardItemEquipable for equipment codes. hideEquippedItem clears it so the
		/// equip button stays hidden afterwards.
		/// </summary>
		private bool _isEquipable;

		private GameObject tooltipObj;

		/// <summary>
		/// Starts as Boundary in Awake. updateRewardNormal overwrites it, and AddClearList passes
		/// it to addClearedStage.
		/// </summary>
		private ClearRank stageClearRank
		{
			get;
			set;
		}

		/// <summary>
		/// Invalid until updateRewardNormal or updateRewardDailyDungeon records a stage.
		/// AddClearList does nothing while it is Invalid.
		/// </summary>
		private DataCode.Value clearedStageCode
		{
			get;
			set;
		}

		/// <summary>
		/// Filled by storeLevel. If storeLevel is never called, both levels stay 0 and no level-up
		/// quests or alerts fire.
		/// </summary>
		public int prevAvatarLevel
		{
			get;
			set;
		}

		public int currAvatarLevel
		{
			get;
			set;
		}

		/// <summary>
		/// Clears playTryType, which the gev* handlers set again when the player picks retry or
		/// next. It also sets the clear-list defaults so AddClearList skips unless a stage code is
		/// recorded later.
		/// </summary>
		private void Awake()
		{
			MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
			clearedStageCode = DataCode.Value.Invalid;
			stageClearRank = ClearRank.Boundary;
		}

		/// <summary>
		/// The GameObject is activated before the coroutines start because Unity cannot start
		/// coroutines on an inactive object. The dim fade and the 0.5 s delayed reward reveal then
		/// run side by side.
		/// </summary>
		public void play()
		{
			MonoSingleton<GameManager>.instance.updateFatigue();
			base.gameObject.SetActive(true);
			StartCoroutine(beginBattleReport());
			if (MonoSingleton<BuffIconListInLobby>.hasInstance())
			{
				MonoSingleton<BuffIconListInLobby>.instance.hideList();
			}
			StartCoroutine(waitAndShowReward());
		}

		/// <summary>
		/// Re-evaluates the equip button after the tooltip closes. The button and icon return only
		/// if the reward is still equipable and still in the inventory. Without a reward the button
		/// stays hidden.
		/// </summary>
		public void hideRewardItemWhenCloseTooltip()
		{
			if (_rewardItem != null)
			{
				bool flag = _isEquipable && Singleton<Account>.instance.inventory.hasItem(_rewardItem.itemId);
				rewardEquipItemButton.SetActive(flag);
				if (flag)
				{
					_inventoryItemIcon.setItemInfo(_rewardItem, true);
				}
			}
			else
			{
				rewardEquipItemButton.SetActive(false);
			}
		}

		public void setDimAlphaZero()
		{
			dimSprite.alpha = 0f;
		}

		/// <summary>
		/// Passed as the finish callback to both exp windows. It starts the fade-out, which ends in
		/// doAfterRewardEvent.
		/// </summary>
		private void endOfBattleReport()
		{
			StartCoroutine(endBattleReport());
		}

		/// <summary>
		/// Multi-play raid path: hides the equip shortcut and returns to the raid lobby after the
		/// 3-second countdown.
		/// </summary>
		private void doAfterRewardMultiRaid()
		{
			rewardEquipItemButton.SetActive(false);
			gotoMultiRaidLobby();
		}

		/// <summary>
		/// Records the tower completion with the code held by the tower panel, then runs the common
		/// post-reward steps.
		/// </summary>
		private void doAfterRewardEventTower()
		{
			Singleton<Account>.instance.questMgr.towerComplete(_clearRankTower.clearTowerCode);
			doAfterRewardEvent();
		}

		/// <summary>
		/// Shared end of the reward sequence. It restores the menu and equip button, then applies
		/// level-up quests, alerts and the clear record. After that it either continues or stops
		/// continuous battle, or advances a hidden-stage tutorial.
		/// </summary>
		private void doAfterRewardEvent()
		{
			menuBtns.SetActive(true);
			if (_rewardItem != null)
			{
				rewardEquipItemButton.SetActive(_isEquipable && Singleton<Account>.instance.inventory.hasItem(_rewardItem.itemId));
			}
			else
			{
				rewardEquipItemButton.SetActive(false);
			}
			// Level-up quests and alerts use the levels from storeLevel. showAlertMessages runs
			// before AddClearList records this stage.
			updateQuestInfos();
			showAlertMessages();
			AddClearList();
			bool flag = false;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				flag = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
			}
			if (flag)
			{
				DataCode.Value currentSceneCode = MonoSingleton<SceneManager>.instance.currentSceneCode;
				SceneTemplate template = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(currentSceneCode);
				// Any stop reason other than None ends the continuous run here. Otherwise the
				// 3-second retry countdown starts.
				ContinuousBattleManager.StopResonType stopResonResult = MonoSingleton<ContinuousBattleManager>.instance.getStopReson(template, activatedHiddenStage);
				if (stopResonResult != ContinuousBattleManager.StopResonType.None)
				{
					MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
					MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
					MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
					// The menu hides before quitting. A daily dungeon returns to the daily world
					// map, and every other stage type returns to the normal world map.
					base.gameObject.SetActive(false);
					if (MonoSingleton<SceneManager>.instance.currentStageType == StageType.Value.DailyDungeon)
					{
						MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.DailyWorldMapMenu);
					}
					else
					{
						MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.WorldMapMenu);
					}
				}
				else
				{
					retryStage();
				}
			}
			else if (activatedHiddenStage)
			{
				if (!MonoSingleton<TutorialManager>.instance.isPlaying())
				{
					MonoSingleton<TutorialManager>.instance.initializeForStage();
					if (MonoSingleton<TutorialManager>.instance.isPlaying())
					{
						MonoSingleton<TutorialManager>.instance.tryNextStep();
					}
				}
			}
			else if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.hiddenStage))
			{
				MonoSingleton<TutorialManager>.instance.tryNextStep();
			}
		}

		/// <summary>
		/// Restarts the timer and the clip from 0. Unlike retryStage, it leaves the stop button
		/// hidden.
		/// </summary>
		private void gotoMultiRaidLobby()
		{
			_countDownTime = 0f;
			countDownAnimation["CountDown"].speed = 1f;
			countDownAnimation.Play("CountDown");
			_waitAndRetryStageCoroutine = StartCoroutine(waitAndBackToMultiRaidLobby());
		}

		/// <summary>
		/// Starts a fresh 3-second countdown toward retry and shows the button that lets the player
		/// cancel it.
		/// </summary>
		private void retryStage()
		{
			_countDownTime = 0f;
			countDownAnimation["CountDown"].speed = 1f;
			countDownAnimation.Play("CountDown");
			_waitAndRetryStageCoroutine = StartCoroutine(waitAndRetryStage());
			stopCountDownBtn.SetActive(true);
		}

		/// <summary>
		/// Unfreezes the clip and restarts the wait with the elapsed time kept. For example, if it
		/// was stopped at 1.2 s, the retry fires after about 1.8 s more.
		/// </summary>
		private void resumeCountDown()
		{
			countDownAnimation["CountDown"].speed = 1f;
			_waitAndRetryStageCoroutine = StartCoroutine(waitAndRetryStage());
			stopCountDownBtn.SetActive(true);
		}

		/// <summary>
		/// Does nothing when no countdown coroutine was ever started. Otherwise it freezes the
		/// clip, stops the wait and asks for confirmation. No resumes the countdown. Yes hides the
		/// countdown, resets the continuous battle option and restores screen dimming, leaving the
		/// result menu up.
		/// </summary>
		private void stopCountDown()
		{
			if (_waitAndRetryStageCoroutine == null)
			{
				return;
			}
			countDownAnimation["CountDown"].speed = 0f;
			StopCoroutine(_waitAndRetryStageCoroutine);
			stopCountDownBtn.SetActive(false);
			MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_stop_continuous_battle"), delegate(MessageBoxAction actionType)
			{
				if (actionType == MessageBoxAction.No)
				{
					resumeCountDown();
				}
				else if (actionType == MessageBoxAction.Yes)
				{
					countDownAnimation.Stop();
					countDownAnimation.gameObject.SetActive(false);
					MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
					Mobile.setScreenDimmingBySettings();
				}
			});
		}

		/// <summary>
		/// A scene that maps to no daily dungeon code (Invalid) is treated as a normal stage. Any
		/// other scene is retried as a daily stage.
		/// </summary>
		private void retry()
		{
			DataCode.Value currentSceneCode = MonoSingleton<SceneManager>.instance.currentSceneCode;
			DataCode.Value dailyDungeonCode = BaseDataTable<DailyDungeonTable, DailyDungeonTemplate, DataCode.Value>.instance.getDailyDungeonCode(currentSceneCode);
			if (dailyDungeonCode == DataCode.Value.Invalid)
			{
				retryNormalStage();
			}
			else
			{
				retryDailyStage();
			}
		}

		/// <summary>
		/// Checks isContinuousBattle at call time. Only while it holds does this restart the same
		/// scene with the continuous options; otherwise it quits to the world map.
		/// </summary>
		private void retryNormalStage()
		{
			bool flag = false;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				flag = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
			}
			MapConfig mapConfig = new MapConfig();
			mapConfig.sceneCode = MonoSingleton<SceneManager>.instance.currentSceneCode;
			if (flag)
			{
				MonoSingleton<GameManager>.instance.reqGameStartNormal(mapConfig, MonoSingleton<ContinuousBattleManager>.instance.getContinuousBattleOption());
			}
			else
			{
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.WorldMapMenu);
			}
		}

		/// <summary>
		/// Same as retryNormalStage, but starts by daily dungeon code and falls back to the daily
		/// world map.
		/// </summary>
		private void retryDailyStage()
		{
			bool flag = false;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				flag = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
			}
			DataCode.Value currentSceneCode = MonoSingleton<SceneManager>.instance.currentSceneCode;
			DataCode.Value dailyDungeonCode = BaseDataTable<DailyDungeonTable, DailyDungeonTemplate, DataCode.Value>.instance.getDailyDungeonCode(currentSceneCode);
			if (flag)
			{
				MonoSingleton<GameManager>.instance.reqGameStartDaily(dailyDungeonCode, MonoSingleton<ContinuousBattleManager>.instance.getContinuousBattleOption());
			}
			else
			{
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.DailyWorldMapMenu);
			}
		}

		/// <summary>
		/// Online, it asks GameManager to start the raid. Offline, it plays the first scene code
		/// listed in the raid template.
		/// </summary>
		private void retryRaidStage()
		{
			if (MonoSingleton<GameManager>.instance.isOnline)
			{
				MonoSingleton<GameManager>.instance.reqStartRaid();
				return;
			}
			RaidTemplate template = BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getTemplate(MonoSingleton<GameManager>.instance.raidTableCode);
			MonoSingleton<GameManager>.instance.playGame(template.sceneCodeList[0], MonoSingleton<GameManager>.instance.raidUseAutoSkill, TeamType.none);
		}

		/// <summary>
		/// Like the other create* methods, this builds the panel, wires its callback, configures
		/// it, then hides it until showClearRankReport reveals it. Tower panels end in
		/// doAfterRewardEventTower.
		/// </summary>
		private void createClearRankTower(DataCode.Value towerCode)
		{
			_clearRankTower = GUIObject.activate<ClearRankTower>(ref _clearRankTowerObject, "ClearResultTower", base.transform);
			_clearRankTower.setAnimationEvent(doAfterRewardEventTower);
			_clearRankTower.setClearMessage(towerCode);
			_clearRankTowerObject.SetActive(false);
		}

		/// <summary>
		/// The coin gain is computed before the account coin is overwritten. For example, with 1200
		/// held and result.coin 1500, the panel shows 300, then the account is set to 1500. Its
		/// animation event reveals the remaining panels via showClearRankReport.
		/// </summary>
		private void createClearResultTotalWar(bool isWin, EndTotalwarResult result)
		{
			_clearResultTotalWar = GUIObject.activate<ClearResultTotalWar>(ref _clearResultTotalWarObject, "ClearResultTotalWar", base.transform);
			_clearResultTotalWar.setAnimationEvent(showClearRankReport);
			Account instance = Singleton<Account>.instance;
			int num = result.coin - (int)instance.adventureCoin;
			_clearResultTotalWar.setResult(isWin, num);
			instance.setAdventureCoin((uint)result.coin);
			_clearResultTotalWarObject.SetActive(false);
		}

		private void createClearResultGuildTotalWar(long totalDamage, int clearTime, List<ItemInfo> rewards)
		{
			_clearResultGuildTotalWar = GUIObject.activate<ClearResultGuildTotalWar>(ref _clearResultGuildTotalWarObject, "ClearResult_GuildTotalwar", base.transform);
			_clearResultGuildTotalWar.setAnimationEvent(doAfterRewardEvent);
			_clearResultGuildTotalWar.setClearResult(totalDamage, clearTime, rewards);
			_clearResultGuildTotalWarObject.SetActive(false);
		}

		private void createClearRankDailyDungeon()
		{
			_clearRankReport = GUIObject.activate<ClearRankReport>(ref _clearRankReportObject, "ClearRankReport", base.transform);
			_clearRankReport.setAnimationEvent(doAfterRewardEvent);
			_clearRankReportObject.SetActive(false);
		}

		/// <summary>
		/// Requires _clearRankReport, so updateRewardDailyDungeon creates it first. This redirects
		/// the report's exp event to the gold panel and shows gold for the skip path as well.
		/// </summary>
		private void setDailyRewardGold(StageClearResult result)
		{
			_dailyGoldLabel.text = L10n.toIntString(result.gold);
			_clearRankReport.eventShowExpGain = showDailyGold;
			_clearRankReport.showDailyGoldWhenSkipPressed();
		}

		private void createClearMultiPlayRaid()
		{
			_clearRankReport = GUIObject.activate<ClearRankReport>(ref _clearRankReportObject, "ClearRankReport", base.transform);
			_clearRankReport.setAnimationEvent(doAfterRewardMultiRaid);
			_clearRankReportObject.SetActive(false);
		}

		/// <summary>
		/// Must follow createClearMultiPlayRaid because it rewires that report's exp event to
		/// showRaidExpGain. It also disables the report's skip button.
		/// </summary>
		private void createClearMultiPlayRaidExp(RaidReward.PersonalReward reward)
		{
			_raidExpGain = GUIObject.activate<RaidExpGain>(ref _raidExpGainObject, "Player_RaidExpgain", _raidExpGainRoot);
			_raidExpGain.setAvatar(Singleton<Account>.instance.activeAvatar, reward);
			_raidExpGainObject.SetActive(false);
			_clearRankReport.eventShowExpGain = showRaidExpGain;
			_clearRankReport.disableSkipBtn();
		}

		/// <summary>
		/// Builds the window hidden. It reads _clearResult and _resultType, so the updateReward*
		/// methods call setMenu first. endOfBattleReport is its finish callback.
		/// </summary>
		private void showExpGainWindow(StageDifficulty difficulty, ClearRank clearRank, int time)
		{
			_expGainWindow = GUIObject.activate<ExpGainWindow>(ref _expGainWindowObject, "ExpGainWindow", base.transform);
			_expGainWindow.setRank(difficulty, clearRank, time);
			_expGainWindow.setSupporterResult(_clearResult, _resultType, endOfBattleReport);
			_expGainWindowObject.SetActive(false);
		}

		private void showTotalWarExpGainWindow(EndTotalwarResult clearResult)
		{
			_expGainWindowTotalWar = GUIObject.activate<ExpGainWindowTotalWar>(ref _expGainWindowTotalWarObject, "ExpGainWindowTotalWar", base.transform);
			_expGainWindowTotalWar.setTotalWarResult(clearResult, _resultType, endOfBattleReport);
			_expGainWindowTotalWarObject.SetActive(false);
		}

		/// <summary>
		/// Activates every created panel that is still inactive; the null checks skip panels never
		/// built for this result. The total war exp window also starts counting when first shown.
		/// Called by the summon dialog, the total war animation event and showRewardedItem.
		/// </summary>
		public void showClearRankReport()
		{
			if (null != _clearRankReportObject && !_clearRankReportObject.activeInHierarchy)
			{
				_clearRankReportObject.SetActive(true);
			}
			if (null != _expGainWindowObject && !_expGainWindowObject.activeInHierarchy)
			{
				_expGainWindowObject.SetActive(true);
			}
			if (null != _expGainWindowTotalWarObject && !_expGainWindowTotalWarObject.activeInHierarchy)
			{
				_expGainWindowTotalWarObject.SetActive(true);
				_expGainWindowTotalWar.countExp();
			}
			if (null != _clearRankTowerObject && !_clearRankTowerObject.activeInHierarchy)
			{
				_clearRankTowerObject.SetActive(true);
			}
		}

		public void showDailyGold()
		{
			_dailyGoldObject.SetActive(true);
		}

		/// <summary>
		/// Shows the raid exp panel and fills its progress bar, only if createClearMultiPlayRaidExp
		/// built it.
		/// </summary>
		public void showRaidExpGain()
		{
			if (null != _raidExpGainObject)
			{
				_raidExpGainObject.SetActive(true);
				_raidExpGain.setExpProgressbar();
			}
		}

		public void showTotalWarClear()
		{
			if (null != _clearResultTotalWarObject && !_clearResultTotalWarObject.activeInHierarchy)
			{
				_clearResultTotalWarObject.SetActive(true);
			}
		}

		public void showGuildTotalWarClear()
		{
			if (null != _clearResultGuildTotalWarObject && !_clearResultGuildTotalWarObject.activeInHierarchy)
			{
				_clearResultGuildTotalWarObject.SetActive(true);
			}
		}

		/// <summary>
		/// Reveal for an Npc reward. The dialog calls showClearRankReport when it finishes.
		/// </summary>
		private void showSummonSupporter(ItemInfo itemInfo)
		{
			_dialogSummonSupporter = GUIObject.activate<DialogSummonSupporter>(ref _summonSupporterObject, "SummonSupporter", base.transform);
			_dialogSummonSupporter.update(itemInfo.itemDataCode, false, false, false);
			_dialogSummonSupporter.setResultReward(showClearRankReport);
		}

		/// <summary>
		/// Multi-play raid boxes skip the equipable-member check and pass false. Other stages pass
		/// true unless continuous battle is running. _rewardItem is read from the dialog before
		/// isRewardItemEquipable, which needs it to build the icon.
		/// </summary>
		private void showItemboxGotcha(ItemInfo itemInfo)
		{
			_dialogItemboxGotcha = GUIObject.activate<DialogItemboxGotcha>(ref _itemboxGotchaObject, "ItemBoxGotcha_N", base.transform);
			bool flag = false;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				flag = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
			}
			if (_resultType == StageType.Value.MultiPlayRaid)
			{
				_dialogItemboxGotcha.doNotCheckEquipableMembers();
				_dialogItemboxGotcha.update(itemInfo, false);
			}
			else
			{
				_dialogItemboxGotcha.update(itemInfo, !flag);
			}
			_dialogItemboxGotcha.setClearResultMenu(this);
			rewardEquipItemButton.SetActive(value: false);
			_rewardItem = _dialogItemboxGotcha.rewardItem;
			_isEquipable = isRewardItemEquipable(itemInfo);
		}

		/// <summary>
		/// Applies a reward to the local account by code type. Gold creates no item and only
		/// reports the count to ContentManager. Other consumables stack onto an existing item or
		/// add a new one.
		/// </summary>
		private void setItemInfo(ItemInfo itemInfo)
		{
			CodeType.Value codeType = DataCode.getCodeType(itemInfo.itemDataCode);
			if (codeType == CodeType.Value.ConsumableItem)
			{
				if (ConsumableItemCode.getType(itemInfo.itemDataCode) == ConsumableItemType.Value.Gold)
				{
					_rewardItem = null;
					if (MonoSingleton<ContentManager>.hasInstance())
					{
						MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Value.Gold, (uint)itemInfo.itemCount);
					}
				}
				else
				{
					_rewardItem = Singleton<Account>.instance.inventory.getItem(itemInfo.itemDataCode);
					if (_rewardItem != null)
					{
						_rewardItem.increaseAmount(itemInfo.itemCount);
						_rewardItem.checkAmountOver();
					}
					else
					{
						ConsumableItemTemplate template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(itemInfo.itemDataCode);
						_rewardItem = new ConsumableItem(itemInfo.itemId, template, itemInfo.itemCount);
						Singleton<Account>.instance.inventory.addItem(_rewardItem);
					}
				}
			}
			else if (codeType == CodeType.Value.Equipment)
			{
				EquipTemplate equipTemplate = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(itemInfo.itemDataCode);
				if (equipTemplate != null)
				{
					EquipmentItem equipmentItem = new EquipmentItem(itemInfo.itemId, equipTemplate, itemInfo.level, itemInfo.lockState, itemInfo.getRarity(), itemInfo.revisionPoint);
					if (itemInfo.prefixCode1 != 0)
					{
						equipmentItem.prefixSlot.attachPrefix(0, new Prefix(itemInfo.prefixCode1, itemInfo.blessed1));
					}
					if (itemInfo.prefixCode2 != 0)
					{
						equipmentItem.prefixSlot.attachPrefix(1, new Prefix(itemInfo.prefixCode2, itemInfo.blessed2));
					}
					if (itemInfo.optionCode1 != 0)
					{
						equipmentItem.setOptions(itemInfo);
					}
					_rewardItem = equipmentItem;
					if (itemInfo.uid != 0)
					{
						Singleton<Account>.instance.inventory.addNewID(_rewardItem.itemId);
						Singleton<Account>.instance.inventory.addItem(_rewardItem, isNew: true);
					}
				}
			}
			else if (codeType == CodeType.Value.PrefixItem)
			{
				Singleton<Account>.instance.prefixInventory.dirty();
				for (int i = 0; i < itemInfo.itemCount; i++)
				{
					Singleton<Account>.instance.prefixInventory.addNewId((PrefixId)itemInfo.itemId);
					Singleton<Account>.instance.prefixInventory.addScroll(new PrefixData(itemInfo.itemDataCode, (PrefixId)itemInfo.itemId, 0));
				}
			}
		}

		public void setTooltip(ItemTooltip tooltip)
		{
			_rewardItemTooltip = tooltip;
		}

		/// <summary>
		/// Does nothing without a reward. It centres the tooltip horizontally, keeping its y, and
		/// hooks hideEquippedItem to run after an equip.
		/// </summary>
		private void showItemTooltip()
		{
			if (_rewardItem != null)
			{
				_rewardItemTooltip = GUIObject.activate<ItemTooltip>(ref tooltipObj, "ItemToolTip", base.transform);
				tooltipObj.transform.localPosition = new Vector3(0f, tooltipObj.transform.localPosition.y, 0f);
				_rewardItemTooltip.display(_rewardItem, MonoSingleton<GameManager>.instance.getLocalPlayer(), MonoSingleton<GameManager>.instance.getLocalPlayer().avatar, TooltipSource.ClearResult);
				_rewardItemTooltip.doSomethingAfterEquip(hideEquippedItem);
				_rewardItemTooltip.setResultMenuDim();
				_rewardItemTooltip.setClearResultMenu(this);
			}
		}

		/// <summary>
		/// Clearing _isEquipable keeps the shortcut hidden in later calls to
		/// hideRewardItemWhenCloseTooltip and doAfterRewardEvent.
		/// </summary>
		public void hideEquippedItem()
		{
			if (rewardEquipItemButton.activeInHierarchy)
			{
				rewardEquipItemButton.SetActive(value: false);
			}
			_isEquipable = false;
		}

		/// <summary>
		/// Must run before doAfterRewardEvent for level-up quests and alerts to see the gain.
		/// </summary>
		public void storeLevel()
		{
			Avatar activeAvatar = Singleton<Account>.instance.activeAvatar;
			prevAvatarLevel = activeAvatar.prevLevel;
			currAvatarLevel = activeAvatar.currentLevel;
		}

		/// <summary>
		/// The hidden-stage flag and the stage code are stored before setMenu because setBtns reads
		/// them for the hidden-stage and next buttons.
		/// </summary>
		public void updateRewardNormal(StageClearResult clearResult, StageDifficulty difficulty, ClearRank clearRank, int clearTime, bool showHiddenButton, DataCode.Value sceneCode)
		{
			_isAutoAssemlbled = clearResult.isRecycled;
			_dummyItemDataCode = clearResult.originItemDataCode;
			_resultType = StageType.Value.Mission;
			activatedHiddenStage = showHiddenButton;
			stageClearRank = clearRank;
			clearedStageCode = sceneCode;
			setMenu(clearResult);
			showExpGainWindow(difficulty, clearRank, clearTime);
		}

		/// <summary>
		/// Expedition and raid results both pass a fixed VeryHard difficulty to the exp window.
		/// </summary>
		public void updateRewardExpedition(StageClearResult clearResult, ClearRank clearRank, int clearTime)
		{
			_resultType = StageType.Value.ExpeditionBattle;
			setMenu(clearResult);
			showExpGainWindow(StageDifficulty.VeryHard, clearRank, clearTime);
		}

		public void updateRewardRaid(StageClearResult clearResult, ClearRank clearRank, int clearTime)
		{
			_resultType = StageType.Value.Raid;
			setMenu(clearResult);
			showExpGainWindow(StageDifficulty.VeryHard, clearRank, clearTime);
		}

		/// <summary>
		/// Skips setMenu, so no clear result or item is stored. showRewardedItem goes straight to
		/// showClearRankReport for this type.
		/// </summary>
		public void updateRewardTower(TowerClearResult clearResult)
		{
			_resultType = StageType.Value.Tower;
			menuBtns.SetActive(value: false);
			createClearRankTower(clearResult.towerDataCode);
			setBtns();
		}

		/// <summary>
		/// Builds the total war panel, which also updates the account coin, and then the hidden
		/// total war exp window.
		/// </summary>
		public void updateRewardTotalWar(bool isWin, EndTotalwarResult result)
		{
			_resultType = StageType.Value.TotalWar;
			menuBtns.SetActive(value: false);
			createClearResultTotalWar(isWin, result);
			setBtns();
			showTotalWarExpGainWindow(result);
		}

		public void updateRewardGuildTotalWar(long totalDamage, int clearTime, List<ItemInfo> rewards)
		{
			_resultType = StageType.Value.GuildTotalWar;
			menuBtns.SetActive(value: false);
			createClearResultGuildTotalWar(totalDamage, clearTime, rewards);
			setBtns();
		}

		/// <summary>
		/// The stage code is stored before setMenu because setBtns uses it to decide the next
		/// button. The report must exist before setDailyRewardGold wires the gold event.
		/// </summary>
		public void updateRewardDailyDungeon(StageClearResult result, DataCode.Value sceneCode)
		{
			_resultType = StageType.Value.DailyDungeon;
			_itemInfo = result.item;
			menuBtns.SetActive(value: false);
			clearedStageCode = sceneCode;
			setMenu(result);
			createClearRankDailyDungeon();
			setDailyRewardGold(result);
		}

		public void updateRewardMultiPlayRaid(RaidReward.PersonalReward reward)
		{
			_resultType = StageType.Value.MultiPlayRaid;
			_itemInfo = reward.item;
			menuBtns.SetActive(value: false);
			createClearMultiPlayRaid();
			createClearMultiPlayRaidExp(reward);
		}

		/// <summary>
		/// Stores the result and its reward item, hides the menu and lays out the buttons for the
		/// current _resultType.
		/// </summary>
		private void setMenu(BaseClearResult clearResult)
		{
			_clearResult = clearResult;
			_itemInfo = clearResult.item;
			menuBtns.SetActive(value: false);
			setBtns();
		}

		/// <summary>
		/// Returns true when the Mission tutorial limit applies, leaving only the lobby button
		/// visible. setBtns then skips its per-type layout.
		/// </summary>
		private bool hideButtonsForTutorial()
		{
			bool flag = ContentHelper.Avatar.hasTutorialStageLimits(StageType.Value.Mission, TutorialCategory.prefixComposite);
			if (flag)
			{
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.mapBtn.SetActive(value: false);
				guiBtns.retryBtn.SetActive(value: false);
				guiBtns.nextBtn.SetActive(value: false);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				guiBtns.exitBtn.SetActive(value: false);
			}
			return flag;
		}

		/// <summary>
		/// Result types without a case leave the buttons as they were. The battle power refresh at
		/// the end is skipped when the tutorial layout returns early.
		/// </summary>
		private void setBtns()
		{
			nextStageBtn.text = L10n.getText("txt_ui_next_stage");
			if (hideButtonsForTutorial())
			{
				return;
			}
			switch (_resultType)
			{
			case StageType.Value.Mission:
			{
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.exitBtn.SetActive(value: false);
				guiBtns.mapBtn.SetActive(value: true);
				guiBtns.retryBtn.SetActive(value: true);
				// The next button appears in Mission results only when isPrevScenario holds for
				// the cleared stage against the table's last mission scene code.
				bool isPrevScenario = SceneCode.isPrevScenario(clearedStageCode, BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.lastMissionScenecode);
				guiBtns.nextBtn.SetActive(isPrevScenario);
				guiBtns.hiddenStageBtn.SetActive(activatedHiddenStage);
				break;
			}
			case StageType.Value.ExpeditionBattle:
			case StageType.Value.Tutorial:
				guiBtns.lobbyBtn.SetActive(value: false);
				guiBtns.exitBtn.SetActive(value: true);
				guiBtns.mapBtn.SetActive(value: false);
				guiBtns.retryBtn.SetActive(value: false);
				guiBtns.nextBtn.SetActive(value: false);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			// Hidden raid stages offer the map instead of retry, and normal raids offer retry
			// instead of the map.
			case StageType.Value.Raid:
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.exitBtn.SetActive(value: false);
				guiBtns.mapBtn.SetActive(MonoSingleton<GameManager>.instance.isHiddenStage);
				guiBtns.retryBtn.SetActive(!MonoSingleton<GameManager>.instance.isHiddenStage);
				guiBtns.nextBtn.SetActive(value: false);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			case StageType.Value.Tower:
				nextStageBtn.text = L10n.getText("txt_ui_next_floor");
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.exitBtn.SetActive(value: false);
				guiBtns.mapBtn.SetActive(value: false);
				guiBtns.retryBtn.SetActive(value: false);
				guiBtns.nextBtn.SetActive(value: true);
				// The tower next button takes over the retry button's position, because retry is
				// hidden in this layout.
				guiBtns.nextBtn.transform.localPosition = guiBtns.retryBtn.transform.localPosition;
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			case StageType.Value.DailyDungeon:
			{
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.retryBtn.SetActive(value: true);
				guiBtns.mapBtn.SetActive(value: true);
				guiBtns.exitBtn.SetActive(value: false);
				bool flag = SceneCode.hasNextStage(clearedStageCode);
				guiBtns.nextBtn.SetActive(flag);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			}
			case StageType.Value.MultiPlayRaid:
				guiBtns.lobbyBtn.SetActive(value: false);
				guiBtns.retryBtn.SetActive(value: false);
				guiBtns.mapBtn.SetActive(value: false);
				guiBtns.exitBtn.SetActive(value: false);
				guiBtns.nextBtn.SetActive(value: false);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			case StageType.Value.TotalWar:
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.retryBtn.SetActive(value: true);
				guiBtns.mapBtn.SetActive(value: false);
				guiBtns.exitBtn.SetActive(value: false);
				guiBtns.nextBtn.SetActive(value: false);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			case StageType.Value.GuildTotalWar:
				guiBtns.lobbyBtn.SetActive(value: true);
				guiBtns.retryBtn.SetActive(value: true);
				guiBtns.mapBtn.SetActive(value: false);
				guiBtns.exitBtn.SetActive(value: false);
				guiBtns.nextBtn.SetActive(value: false);
				guiBtns.hiddenStageBtn.SetActive(value: false);
				break;
			}
			MonoSingleton<ContentManager>.instance.changedBattlePower(Singleton<Account>.instance.activeAvatar);
		}

		private void showStageEndDialogEvent()
		{
			DialogEventManager.playDialogEvent(DialogEventType.StageEnd, delegate
			{
				play();
			});
		}

		/// <summary>
		/// Shows the box with the origin item code and count 0, then has the dialog disassemble the
		/// real reward. This path never sets _rewardItem.
		/// </summary>
		private void showItemboxGotchaDummy()
		{
			_dialogItemboxGotcha = GUIObject.activate<DialogItemboxGotcha>(ref _itemboxGotchaObject, "ItemBoxGotcha_N", base.transform);
			ItemInfo defaultItemInfo = new ItemInfo();
			defaultItemInfo.itemDataCode = _dummyItemDataCode;
			defaultItemInfo.itemCount = 0;
			bool flag = false;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				flag = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
			}
			_dialogItemboxGotcha.update(defaultItemInfo, !flag);
			_dialogItemboxGotcha.setClearResultMenu(this);
			_dialogItemboxGotcha.autoDisassembleReward(_clearResult.item);
		}

		/// <summary>
		/// Equipment, consumable and prefix rewards open the item box, and Npc rewards open the
		/// summon dialog. Tower and any other code go straight to the panels.
		/// </summary>
		private void showRewardedItem()
		{
			if (_resultType == StageType.Value.Tower)
			{
				showClearRankReport();
				return;
			}
			switch (DataCode.getCodeType(_itemInfo.itemDataCode))
			{
			case CodeType.Value.Equipment:
			case CodeType.Value.ConsumableItem:
			case CodeType.Value.PrefixItem:
				showItemboxGotcha(_itemInfo);
				break;
			case CodeType.Value.Npc:
				showSummonSupporter(_itemInfo);
				break;
			default:
				showClearRankReport();
				break;
			}
		}

		/// <summary>
		/// Runs only for a StageClearResult with a non-zero hiddenStage. It builds a
		/// Normal-difficulty scene code in the same nation and region with index 10 + hiddenStage -
		/// 1. For example, hiddenStage 1 gives 10 and 2 gives 11. It then runs that scene's dialog
		/// group.
		/// </summary>
		private void runHiddenStageDialogEvent()
		{
			if (_clearResult == null)
			{
				return;
			}
			StageClearResult stageClearResult = _clearResult as StageClearResult;
			if (stageClearResult != null && stageClearResult.hiddenStage != 0)
			{
				DataCode.Value currentSceneCode = MonoSingleton<SceneManager>.instance.currentSceneTemplate.sceneCode;
				DataCode.Value hiddenStageSceneCode = SceneCode.makeSceneCode(SceneCode.getNation(currentSceneCode), SceneCode.getRegion(currentSceneCode), (byte)(10 + stageClearResult.hiddenStage - 1), StageDifficulty.Normal);
				MonoSingleton<DialogEventManager>.instance.runTalk(BaseDataTable<HiddenStageTable, HiddenStageTemplate, DataCode.Value>.instance.getDialogGroupID(hiddenStageSceneCode), DialogEventType.GetHiddenStage);
			}
		}

		/// <summary>
		/// Sends one quest update per level gained. For example, with prev 5 and curr 8 the loop
		/// reports 6, 7 and 8.
		/// </summary>
		private void updateQuestInfos()
		{
			if (currAvatarLevel > prevAvatarLevel)
			{
				int num = prevAvatarLevel;
				int num2 = currAvatarLevel - prevAvatarLevel;
				QuestManager questMgr = Singleton<Account>.instance.questMgr;
				for (int i = 0; i < num2; i++)
				{
					num++;
					questMgr.updatedQuestInfo(new QuestUpdateInfo(QuestTargetType.CharacterReachLevel, isAddType: false, (uint)num));
				}
			}
		}

		/// <summary>
		/// Raises one content alert per gained level, using the same loop as updateQuestInfos. For
		/// Mission scenes it then shows the expedition and next-nation alerts, unless the game is
		/// online and the avatar has already cleared this scene.
		/// </summary>
		private void showAlertMessages()
		{
			if (currAvatarLevel > prevAvatarLevel)
			{
				int num = prevAvatarLevel;
				int num2 = currAvatarLevel - prevAvatarLevel;
				for (int i = 0; i < num2; i++)
				{
					num++;
					AlertMessage.showOpenedContentsByLevel(num);
				}
			}
			DataCode.Value currentSceneCode = MonoSingleton<SceneManager>.instance.currentSceneCode;
			if (currentSceneCode != 0)
			{
				SceneTemplate template = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(currentSceneCode);
				if (template.stageType == StageType.Value.Mission)
				{
					if (MonoSingleton<GameManager>.instance.isOnline && Singleton<Account>.instance.activeAvatar.isClearedStageBySceneCode(currentSceneCode))
					{
						return;
					}
					showOpenedExpedition(currentSceneCode);
					showOpenedNextDifficultyOrNation(currentSceneCode);
				}
			}
		}

		/// <summary>
		/// Alerts only for scene index 7 on Normal difficulty.
		/// </summary>
		private void showOpenedExpedition(DataCode.Value playedSceneCode)
		{
			if (SceneCode.getIndex(playedSceneCode) != 7 || SceneCode.getDifficulty(playedSceneCode) != StageDifficulty.Normal)
			{
				return;
			}
			AlertMessage.showOpenedExpedition(playedSceneCode);
		}

		/// <summary>
		/// Needs the last region of the nation (region at least the region count), index 7 or
		/// above, and VeryHard. The alert names the next nation value and appears only if that name
		/// is non-empty. For example, with 4 regions, region 4 and index 7 on VeryHard qualify.
		/// </summary>
		private void showOpenedNextDifficultyOrNation(DataCode.Value playedSceneCode)
		{
			StageNation nation = SceneCode.getNation(playedSceneCode);
			byte region = SceneCode.getRegion(playedSceneCode);
			byte allRegionCount = (byte)BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(nation);
			byte index = SceneCode.getIndex(playedSceneCode);
			if (region < allRegionCount || index < 7)
			{
				return;
			}
			StageDifficulty difficulty = SceneCode.getDifficulty(playedSceneCode);
			if (difficulty == StageDifficulty.VeryHard)
			{
				string nationName = ContentHelper.WorldMap.getNationName((StageNation)((byte)nation + 1));
				if (!string.IsNullOrEmpty(nationName))
				{
					AlertMessage.showTopMessage(string.Format(L10n.getText("txt_alert_next_nation_open_title"), nationName), string.Format(L10n.getText("txt_alert_next_nation_open_contents"), ContentHelper.WorldMap.getNationName(nation)));
				}
			}
		}

		/// <summary>
		/// Always false, so gevLobby's Mission case quits with SceneSubType.None.
		/// </summary>
		private bool canWriteCBTSurvey()
		{
			return false;
		}

		/// <summary>
		/// Returns true for any Equipment code, even when no reward item exists. In that case an
		/// existing icon is hidden instead of refreshed.
		/// </summary>
		private bool isRewardItemEquipable(ItemInfo itemInfo)
		{
			DataCode.Value itemDataCode = itemInfo.itemDataCode;
			CodeType.Value codeType = DataCode.getCodeType(itemDataCode);
			if (codeType == CodeType.Value.Equipment)
			{
				if (_rewardItem != null)
				{
					_inventoryItemIcon = GUIObject.activate<InventoryItemIcon>(ref _inventoryItemIconObject, "InventoryItemIcon", itemIcon);
					_inventoryItemIcon.setItemInfo(_rewardItem, true);
				}
				else if (null != _inventoryItemIconObject && _inventoryItemIconObject.activeInHierarchy)
				{
					_inventoryItemIconObject.SetActive(value: false);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Raises the alpha by 1 per second, so reaching 0.7 takes about 0.7 s. The last frame can
		/// overshoot 0.7 slightly.
		/// </summary>
		private IEnumerator beginBattleReport()
		{
			dimSprite.alpha = 0f;
			while (dimSprite.alpha < 0.7f)
			{
				dimSprite.alpha += Time.deltaTime * 1f;
				yield return null;
			}
		}

		/// <summary>
		/// Lowers the alpha at 1 per second from its current value. The break skips one extra frame
		/// once it reaches 0. If the alpha is already 0, doAfterRewardEvent runs at once.
		/// </summary>
		private IEnumerator endBattleReport()
		{
			while (dimSprite.alpha > 0f)
			{
				dimSprite.alpha -= Time.deltaTime;
				if (dimSprite.alpha <= 0f)
				{
					break;
				}
				yield return null;
			}
			doAfterRewardEvent();
		}

		/// <summary>
		/// Goes straight to play when the scene has no end dialog id, when the result type's
		/// underlying value is non-zero and not Tutorial, or when the account says not to show it.
		/// Otherwise the cut scene runs first, and the end dialog follows only if its id is in the
		/// dialog table. Without a CinemaManager the dialog event runs directly.
		/// </summary>
		public void showDialogEvent()
		{
			DataCode.Value currentSceneCode = MonoSingleton<SceneManager>.instance.currentSceneCode;
			ushort endDialogId = MonoSingleton<SceneManager>.instance.currentSceneTemplate.entry.end_dialog_id;
			if (endDialogId == 0 || ((byte)_resultType != 0 && _resultType != StageType.Value.Tutorial) || !Singleton<Account>.instance.shouldShowDialogEvent(currentSceneCode))
			{
				play();
			}
			else if (MonoSingleton<CinemaManager>.hasInstance())
			{
				MonoSingleton<CinemaManager>.instance.playCutScene(delegate
				{
					if (BaseDataTable<DialogGroupTable, DialogGroupTemplate, DataCode.Value>.instance.isInTable(endDialogId))
					{
						showStageEndDialogEvent();
					}
					else
					{
						play();
					}
				});
			}
			else
			{
				showStageEndDialogEvent();
			}
		}

		/// <summary>
		/// WaitForSeconds uses scaled time. After 3 s it quits to the raid menu and hides this
		/// object.
		/// </summary>
		private IEnumerator waitAndBackToMultiRaidLobby()
		{
			yield return new WaitForSeconds(3f);
			MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.RaidMenu);
			base.gameObject.SetActive(false);
		}

		/// <summary>
		/// Yields before adding deltaTime, so at least one frame passes. Once 3 s have accumulated,
		/// it retries and hides the stop button.
		/// </summary>
		private IEnumerator waitAndRetryStage()
		{
			while (_countDownTime < 3f)
			{
				yield return null;
				_countDownTime += Time.deltaTime;
			}
			retry();
			stopCountDownBtn.SetActive(false);
		}

		/// <summary>
		/// Waits 0.5 s so the fade has begun, then reveals either the real reward or, for recycled
		/// results, the dummy box.
		/// </summary>
		private IEnumerator waitAndShowReward()
		{
			yield return new WaitForSeconds(0.5f);
			if (!_isAutoAssemlbled)
			{
				showRewardedItem();
			}
			else
			{
				showItemboxGotchaDummy();
			}
		}

		/// <summary>
		/// Skips unrecorded stages and codes beyond the nation count, the nation's region count or
		/// index 7. Only Normal, Hard and VeryHard clears are added to the avatar with their rank
		/// and saved.
		/// </summary>
		private void AddClearList()
		{
			if (!(clearedStageCode == DataCode.Value.Invalid))
			{
				StageNation nation = SceneCode.getNation(clearedStageCode);
				if (PropertyTable.maxNationCount < (byte)nation || BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(nation) < SceneCode.getRegion(clearedStageCode) || 7 < SceneCode.getIndex(clearedStageCode))
				{
					return;
				}
				StageDifficulty difficulty = SceneCode.getDifficulty(clearedStageCode);
				if (difficulty == StageDifficulty.Normal || difficulty == StageDifficulty.Hard || difficulty == StageDifficulty.VeryHard)
				{
					Singleton<Account>.instance.activeAvatar.addClearedStage(clearedStageCode, stageClearRank);
					Singleton<Account>.instance.saveClearStageSceneCode(clearedStageCode);
				}
			}
		}

		/// <summary>
		/// Hides the menu, clears retry state and continuous battle, then quits by result type. An
		/// expedition with a non-zero key clears the key and opens the expedition menu. A raid
		/// clears the hidden-stage flag.
		/// </summary>
		public void gevLobby()
		{
			base.gameObject.SetActive(false);
			MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
			}
			switch (_resultType)
			{
			case StageType.Value.Mission:
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, canWriteCBTSurvey() ? SceneSubType.CbtSurvey : SceneSubType.None);
				break;
			case StageType.Value.ExpeditionBattle:
				if (Singleton<Account>.instance.activeAvatar.expeditionKey != 0)
				{
					Singleton<Account>.instance.activeAvatar.expeditionKey = 0;
					MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.ExpeditionMenu);
				}
				else
				{
					MonoSingleton<PlayManager>.instance.quit();
				}
				break;
			case StageType.Value.Raid:
				if (MonoSingleton<GameManager>.instance.isHiddenStage)
				{
					MonoSingleton<GameManager>.instance.isHiddenStage = false;
					MonoSingleton<PlayManager>.instance.quit();
				}
				else
				{
					MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
					MonoSingleton<PlayManager>.instance.quit();
				}
				break;
			case StageType.Value.DailyDungeon:
			case StageType.Value.Tower:
			case StageType.Value.TotalWar:
				MonoSingleton<PlayManager>.instance.quit();
				break;
			case StageType.Value.GuildTotalWar:
				MonoSingleton<PlayManager>.instance.quit();
				break;
			}
		}

		/// <summary>
		/// Daily dungeons return to the daily world map, and every other type returns to the normal
		/// world map.
		/// </summary>
		public void gevWorldMap()
		{
			base.gameObject.SetActive(false);
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
			}
			MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
			MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, (_resultType == StageType.Value.DailyDungeon) ? SceneSubType.DailyWorldMapMenu : SceneSubType.WorldMapMenu);
		}

		/// <summary>
		/// Mission and daily results reset continuous battle, mark RetryStage and retry through
		/// checkFullInvenAndRun. Raids stop with no scene change for hidden stages or a missing
		/// raid code. When online and short of tickets, they offer the shop; otherwise they go to
		/// the raid menu. Tower and war results quit to their own lobby.
		/// </summary>
		public void gevReTry()
		{
			bool flag = false;
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				flag = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
			}
			base.gameObject.SetActive(false);
			switch (_resultType)
			{
			case StageType.Value.Mission:
				if (flag)
				{
					MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
				}
				MonoSingleton<GameManager>.instance.playTryType = PlayTryType.RetryStage;
				MonoSingleton<GameManager>.instance.checkFullInvenAndRun(retryNormalStage);
				break;
			case StageType.Value.Raid:
			{
				if (MonoSingleton<GameManager>.instance.isHiddenStage)
				{
					break;
				}
				RaidTemplate template = BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getTemplate(MonoSingleton<GameManager>.instance.raidTableCode);
				if (template == null || template.raidCode == 0)
				{
					break;
				}
				if (template.ticketCount > Singleton<Account>.instance.raidTicket && MonoSingleton<GameManager>.instance.isOnline)
				{
					MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_not_enough_raid_ticket"), delegate(MessageBoxAction actionType)
					{
						if (actionType == MessageBoxAction.Yes)
						{
							MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
							MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.ShopMenu);
						}
					});
					break;
				}
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.RaidMenu);
				break;
			}
			case StageType.Value.Tower:
				MonoSingleton<GameManager>.instance.playTryType = PlayTryType.RetryFloor;
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.TowerMenu);
				break;
			case StageType.Value.DailyDungeon:
				if (flag)
				{
					MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
				}
				MonoSingleton<GameManager>.instance.playTryType = PlayTryType.RetryStage;
				MonoSingleton<GameManager>.instance.checkFullInvenAndRun(retryDailyStage);
				break;
			case StageType.Value.TotalWar:
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.TotalWarLobby);
				break;
			case StageType.Value.GuildTotalWar:
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.GuildTotalWarLobby);
				break;
			}
		}

		/// <summary>
		/// Only Mission, DailyDungeon and Tower results navigate. For any other type, the menu is
		/// just hidden and continuous battle is reset.
		/// </summary>
		public void gevTryNext()
		{
			base.gameObject.SetActive(false);
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
			}
			if (_resultType == StageType.Value.Mission)
			{
				MonoSingleton<GameManager>.instance.playTryType = PlayTryType.NextStage;
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.WorldMapMenu);
			}
			else if (_resultType == StageType.Value.DailyDungeon)
			{
				MonoSingleton<GameManager>.instance.playTryType = PlayTryType.NextStage;
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.DailyWorldMapMenu);
			}
			else if (_resultType == StageType.Value.Tower)
			{
				MonoSingleton<GameManager>.instance.playTryType = PlayTryType.NextFloor;
				MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.TowerMenu);
			}
		}

		/// <summary>
		/// Leaves through the normal world map with retry state cleared.
		/// </summary>
		public void gevHiddenWorldMap()
		{
			base.gameObject.SetActive(false);
			if (MonoSingleton<ContinuousBattleManager>.hasInstance())
			{
				MonoSingleton<ContinuousBattleManager>.instance.resetContinuousBattleOption();
			}
			MonoSingleton<GameManager>.instance.playTryType = PlayTryType.None;
			MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.WorldMapMenu);
		}

		public void gevStopCountDown()
		{
			stopCountDown();
		}

		public void gevShowRewardItem()
		{
			showItemTooltip();
		}
	}
}
