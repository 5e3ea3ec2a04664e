/*
 * Drives the game's guided tutorials as a persistent singleton that tracks one active tutorial
 * through the order and category pair currOrder and currCategory. It picks which tutorial should
 * start on entering a stage or the lobby, and forwards gameplay events (play start, play finish,
 * evade and grab input, card drag) to the TutorialController singleton, which it instantiates from
 * a prefab under its own transform when needed. When a tutorial ends, it records completion either
 * through a server request when online or directly on the Account when offline, then clears its
 * state and may chain into the next lobby tutorial. For the basic tutorial it also swaps the
 * player's supporters and parties for fixed ones and restores the saved copies afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class TutorialManager : MonoSingleton<TutorialManager>
	{
		/// <summary>
		/// Snapshot of the account's supporters taken by setTemporaryPartyForBasicTutorial(true,
		/// ...) and handed back by the matching false call; the restore relies on this snapshot
		/// having been taken first.
		/// </summary>
		private Dictionary<DataCode.Value, Supporter> originalSupporters;

		/// <summary>
		/// Supporter entries built from the configured tutorial codes; cleared and refilled on
		/// every start call, so it holds only the most recent tutorial lineup.
		/// </summary>
		private List<Protocol.SupporterInfo> tutorialSceneSupporterInfos = new List<Protocol.SupporterInfo>();

		/// <summary>
		/// Copies of the current normal and raid parties taken at tutorial start, copied back into
		/// the live parties on restore.
		/// </summary>
		private NormalParty originalNormalParty = new NormalParty();

		private RaidParty originalRaidParty = new RaidParty();

		/// <summary>
		/// Together with currCategory this pair is the manager's only record of the running
		/// tutorial; both are set when a tutorial is chosen and reset to None by clearInfo.
		/// </summary>
		public TutorialOrderType currOrder
		{
			get;
			private set;
		}

		public Protocol.TutorialCategory currCategory
		{
			get;
			private set;
		}

		public enum BasicTutorialSupporterType
		{
			None,
			NormalParty,
			RaidParty
		}

		public override void Init()
		{
			base.Init();
			// Keeps the manager and any TutorialController instantiated under it alive across
			// scene changes, so a tutorial chosen in one scene is still tracked in the next.
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}

		public bool isPlaying()
		{
			// Returns true only when the order is Tutorial and a TutorialController exists and
			// reports playing; any other combination, including a set category with order None,
			// yields false.
			if (this.currOrder == TutorialOrderType.None && this.currCategory == Protocol.TutorialCategory.None)
			{
				return false;
			}
			if (this.currOrder == TutorialOrderType.Tutorial)
			{
				return MonoSingleton<TutorialController>.hasInstance() && TutorialController.isPlaying;
			}
			return false;
		}

		public bool isPlaying(Protocol.TutorialCategory category)
		{
			// Compares against the controller's own category rather than currCategory, so both the
			// manager and the controller must agree a tutorial is running.
			return this.isPlaying() && MonoSingleton<TutorialController>.instance.currCategory == category;
		}

		public void initializeForStage()
		{
			Account instance = Singleton<Account>.instance;
			StageType.Value currentStageType = MonoSingleton<SceneManager>.instance.currentStageType;
			// Checked in priority order: a tutorial stage always runs Basic, otherwise stageClear
			// is tried before hiddenStageAndParty, and only the first one that is unplayed and
			// enabled starts. This branch does not load the controller prefab, unlike the other
			// two.
			if (currentStageType == StageType.Value.Tutorial)
			{
				this.currOrder = TutorialOrderType.Tutorial;
				this.currCategory = Protocol.TutorialCategory.Basic;
				MonoSingleton<TutorialController>.instance.initialize(this.currOrder, this.currCategory, false);
			}
			else if (!instance.isPlayedTutorial(Protocol.TutorialCategory.stageClear) && instance.enableTutorial(Protocol.TutorialCategory.stageClear))
			{
				// Creates the controller from its prefab as a child of this object, so it shares
				// the manager's persistence across scenes.
				if (!MonoSingleton<TutorialController>.hasInstance())
				{
					GameObject obj = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab("TutorialController");
					UnityEngine.Object.Instantiate<GameObject>(obj, base.transform);
				}
				this.currOrder = TutorialOrderType.Tutorial;
				this.currCategory = Protocol.TutorialCategory.stageClear;
				// If the controller refuses to initialize, the state just set is cleared again
				// through stopTutorial, which may also open the attendance menu.
				if (!MonoSingleton<TutorialController>.instance.initialize(this.currOrder, this.currCategory, false))
				{
					this.stopTutorial(true);
				}
			}
			else if (!instance.isPlayedTutorial(Protocol.TutorialCategory.hiddenStageAndParty) && instance.enableTutorial(Protocol.TutorialCategory.hiddenStageAndParty))
			{
				if (!MonoSingleton<TutorialController>.hasInstance())
				{
					GameObject obj2 = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab("TutorialController");
					UnityEngine.Object.Instantiate<GameObject>(obj2, base.transform);
				}
				this.currOrder = TutorialOrderType.Tutorial;
				this.currCategory = Protocol.TutorialCategory.hiddenStageAndParty;
				if (!MonoSingleton<TutorialController>.instance.initialize(this.currOrder, this.currCategory, false))
				{
					this.stopTutorial(true);
				}
			}
		}

		public void playStarted()
		{
			Account instance = Singleton<Account>.instance;
			StageType.Value currentStageType = MonoSingleton<SceneManager>.instance.currentStageType;
			// Repeats the first two stage conditions of initializeForStage without checking
			// isPlaying, so it advances the controller whenever either a tutorial stage or a
			// pending stageClear tutorial applies.
			if (currentStageType == StageType.Value.Tutorial || (!instance.isPlayedTutorial(Protocol.TutorialCategory.stageClear) && instance.enableTutorial(Protocol.TutorialCategory.stageClear)))
			{
				MonoSingleton<TutorialController>.instance.tryNextStep();
				return;
			}
		}

		public void tryNextStep()
		{
			// Ignored when no tutorial is running, so callers can invoke it unconditionally.
			if (!this.isPlaying())
			{
				return;
			}
			MonoSingleton<TutorialController>.instance.tryNextStep();
		}

		public bool enableSkip()
		{
			// Skipping is allowed freely when nothing runs; during a tutorial only the Basic and
			// jobChangeQuest categories may be skipped.
			if (!this.isPlaying())
			{
				return true;
			}
			if (this.currOrder != TutorialOrderType.Tutorial)
			{
				return false;
			}
			if (this.currCategory != Protocol.TutorialCategory.Basic && this.currCategory != Protocol.TutorialCategory.jobChangeQuest)
			{
				return false;
			}
			return true;
		}

		public void skipTutorial()
		{
			if (this.currOrder != TutorialOrderType.Tutorial || (this.currCategory != Protocol.TutorialCategory.Basic && this.currCategory != Protocol.TutorialCategory.jobChangeQuest))
			{
				return;
			}
			if (this.currCategory == Protocol.TutorialCategory.Basic)
			{
				// A replay of an already completed Basic tutorial only asks for confirmation, then
				// restores the real party and quits to the world map without telling the server.
				if (Singleton<Account>.instance.isPlayedTutorial(this.currCategory))
				{
					MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_skip_played_basic_tutorial"), delegate(MessageBoxAction actionType)
					{
						if (actionType == MessageBoxAction.Yes)
						{
							MonoSingleton<PlayManager>.instance.continuePlay();
							this.setTemporaryPartyForBasicTutorial(false, TutorialManager.BasicTutorialSupporterType.None);
							this.clearInfo();
							MonoSingleton<PlayManager>.instance.quit(SceneType.Lobby, SceneSubType.WorldMapMenu);
						}
					});
				}
				else
				{
					// Time.timeScale of zero before pausePlay means the game was already paused,
					// so answering No leaves it paused instead of resuming play the player had
					// stopped.
					bool pausedPlayPrevious = false;
					if (Time.timeScale == 0f)
					{
						pausedPlayPrevious = true;
					}
					MonoSingleton<PlayManager>.instance.pausePlay();
					MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_question_skip_basic_tutorial"), delegate(MessageBoxAction actionType)
					{
						if (actionType == MessageBoxAction.Yes)
						{
							// The real supporters and parties are restored before either the
							// server request or the offline scene change, so the lobby never sees
							// the temporary tutorial party.
							this.setTemporaryPartyForBasicTutorial(false, TutorialManager.BasicTutorialSupporterType.None);
							if (MonoSingleton<GameManager>.instance.isOnline)
							{
								this.reqRetireBasicTutorial();
							}
							else
							{
								MonoSingleton<PlayManager>.instance.continuePlay();
								this.clearInfo();
								MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.Lobby, SceneSubType.None, null, true);
							}
						}
						else if (!pausedPlayPrevious)
						{
							MonoSingleton<PlayManager>.instance.continuePlay();
						}
					});
				}
			}
		}

		public void playFinished()
		{
			if (!MonoSingleton<TutorialController>.hasInstance())
			{
				return;
			}
			// On the tutorial stage, a replay just advances the controller, while a first run
			// either asks the server for the clear result (online) or builds one locally
			// (offline); other stages only advance a running stageClear tutorial.
			if (MonoSingleton<SceneManager>.instance.currentStageType == StageType.Value.Tutorial)
			{
				if (MonoSingleton<GameManager>.instance.isOnline)
				{
					if (Singleton<Account>.instance.isPlayedTutorial(Protocol.TutorialCategory.Basic))
					{
						MonoSingleton<TutorialController>.instance.tryNextStep(null);
					}
					else
					{
						this.reqEndBasicTutorial();
					}
					// Restoring happens right after the request is sent, before its reply arrives;
					// on the offline path the temporary party is left in place here.
					this.setTemporaryPartyForBasicTutorial(false, TutorialManager.BasicTutorialSupporterType.None);
				}
				else if (Singleton<Account>.instance.isPlayedTutorial(Protocol.TutorialCategory.Basic))
				{
					MonoSingleton<TutorialController>.instance.tryNextStep(null);
				}
				else
				{
					Account account = Singleton<Account>.instance;
					account.completeTutorial(Protocol.TutorialCategory.Basic);
					SceneTemplate template = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(PropertyTable.tutorialSceneCode);
					uint gold = template.entry.clear_gold_max;
					Protocol.ItemInfo item = new Protocol.ItemInfo(DataCode.EQU_AXE_01, 1);
					item.itemId = (ItemId)(ulong)UnityEngine.Random.Range(20001, 29999);
					Protocol.StageClearResult result = new Protocol.StageClearResult
					{
						gold = gold,
						item = item
					};
					MonoSingleton<TutorialController>.instance.tryNextStep(result);
				}
			}
			else if (this.isPlaying(Protocol.TutorialCategory.stageClear))
			{
				MonoSingleton<TutorialController>.instance.tryNextStep();
			}
		}

		public void checkEvadeInputType(int dashCount, bool isBackStep)
		{
			// These forwarders do nothing when no controller exists, so input code can report
			// evade and grab events at any time.
			if (!MonoSingleton<TutorialController>.hasInstance())
			{
				return;
			}
			MonoSingleton<TutorialController>.instance.checkEvadeInputType(dashCount, isBackStep);
		}

		public void endCheckEvadeInputType()
		{
			if (!MonoSingleton<TutorialController>.hasInstance())
			{
				return;
			}
			MonoSingleton<TutorialController>.instance.endCheckEvadeInputType();
		}

		public void endCheckGrabInputType()
		{
			if (!MonoSingleton<TutorialController>.hasInstance())
			{
				return;
			}
			MonoSingleton<TutorialController>.instance.endCheckGrabInputType();
		}

		public void stopTutorial(bool showAttendance)
		{
			// Clears state before deciding on attendance, so the attendance menu opens with no
			// tutorial marked as running.
			this.clearInfo();
			if (showAttendance && ContentHelper.Attendance.shouldDisplayAttendance())
			{
				MonoSingleton<DialogMenuManager>.instance.openAttendanceMenu();
			}
		}

		public void setFinished()
		{
			// Basic ends by clearing state and returning to the lobby; its completion is recorded
			// elsewhere (reqEndBasicTutorial, reqRetireBasicTutorial or the offline branch of
			// playFinished).
			if (this.currCategory == Protocol.TutorialCategory.Basic)
			{
				this.clearInfo();
				MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.Lobby, SceneSubType.None, null, true);
				return;
			}
			// Other categories show their help page first, then complete: an already played
			// tutorial only clears state, an offline one completes locally, and an online one asks
			// the server unless skipTutorialSave is set, which is consumed (reset to false) and
			// completes locally instead.
			this.showHelpPage();
			Account instance = Singleton<Account>.instance;
			if (!instance.isPlayedTutorial(this.currCategory))
			{
				if (MonoSingleton<GameManager>.instance.isOnline)
				{
					if (instance.skipTutorialSave)
					{
						instance.skipTutorialSave = false;
						this.finishProcess(true, this.currCategory);
					}
					else
					{
						this.reqSaveTutorial(true);
					}
				}
				else
				{
					this.finishProcess(true, this.currCategory);
				}
			}
			else
			{
				this.finishProcess(false, this.currCategory);
			}
		}

		public void checkTutorial_InLobby()
		{
			Account instance = Singleton<Account>.instance;
			// Scans categories by numeric value from 2 through 42 and starts at most one: the
			// first unplayed category that passes enablePlayInLobby ends the scan, whether or not
			// templates exist for it.
			for (int i = 2; i < 43; i++)
			{
				if (!instance.isPlayedTutorial((Protocol.TutorialCategory)((byte)i)))
				{
					if (this.enablePlayInLobby((Protocol.TutorialCategory)((byte)i)))
					{
						// A category with no templates ends the scan without starting anything,
						// leaving currOrder and currCategory unchanged.
						List<TutorialTemplate> tutorialTemplates = BaseDataTable<TutorialTable, TutorialTemplate, DataCode.Value>.instance.getTutorialTemplates(1, i);
						if (tutorialTemplates != null && 0 < tutorialTemplates.Count)
						{
							this.currOrder = TutorialOrderType.Tutorial;
							this.currCategory = (Protocol.TutorialCategory)((byte)i);
							this.initializeTutorialInLobby();
						}
						return;
					}
					// An unplayed but blocked category below 13 jumps the scan ahead: for example,
					// if category 3 is unplayed and not enabled, i becomes 12 and the loop's
					// increment moves on to 13, so categories 4 through 12 are not checked. From
					// 13 on, every category is checked.
					if (i < 13)
					{
						i = 12;
					}
				}
			}
		}

		public void saveTutorial()
		{
			// Online saving sends the request without running finishProcess, so the current
			// tutorial state stays set after the save.
			if (MonoSingleton<GameManager>.instance.isOnline)
			{
				this.reqSaveTutorial(false);
			}
			else
			{
				Singleton<Account>.instance.completeTutorial(this.currCategory);
			}
		}

		public void saveHelpOnlyTutorial(Protocol.TutorialCategory category)
		{
			// Accepts only eight categories; any other category returns without touching
			// currCategory.
			if (category != Protocol.TutorialCategory.normalSkill && category != Protocol.TutorialCategory.transformSkill && category != Protocol.TutorialCategory.tower && category != Protocol.TutorialCategory.arena && category != Protocol.TutorialCategory.expedition && category != Protocol.TutorialCategory.raid && category != Protocol.TutorialCategory.townQuest && category != Protocol.TutorialCategory.challengeQuest)
			{
				return;
			}
			// Overwrites currCategory so saveTutorial, and the request it may send, targets this
			// category.
			this.currCategory = category;
			this.saveTutorial();
		}

		public void setTemporaryPartyForBasicTutorial(bool isStartTime, TutorialManager.BasicTutorialSupporterType supporterType = TutorialManager.BasicTutorialSupporterType.None)
		{
			Account instance = Singleton<Account>.instance;
			SupporterManager instance2 = Singleton<SupporterManager>.instance;
			// Call with true to save the real setup and install the tutorial lineup, and later
			// with false to put the saved setup back; the false call reads only the snapshots.
			if (isStartTime)
			{
				this.originalSupporters = instance.copySupporters();
				this.originalNormalParty.copyFrom(instance2.getCurrentNormalParty());
				this.originalRaidParty.copyFrom(instance2.getCurrentRaidParty());
				// The property value is a '/'-separated list of numeric supporter codes, e.g.
				// "101/102" gives codes 101 and 102; Convert.ToInt32 throws on any piece that is
				// not a number.
				string text = string.Empty;
				if (supporterType == TutorialManager.BasicTutorialSupporterType.NormalParty)
				{
					text = PropertyTable.getValue("codes.tutorial.normal.supporters");
				}
				else if (supporterType == TutorialManager.BasicTutorialSupporterType.RaidParty)
				{
					text = PropertyTable.getValue("codes.tutorial.raid.party");
				}
				string[] array = text.Split(new char[]
				{
					'/'
				});
				List<uint> list = new List<uint>();
				for (int i = 0; i < array.Length; i++)
				{
					list.Add((uint)Convert.ToInt32(array[i]));
				}
				this.tutorialSceneSupporterInfos.Clear();
				for (int j = 0; j < list.Count; j++)
				{
					this.addToBasicTutorialSupporters(list[j], supporterType);
				}
				// Existing members are removed by data code, the account's supporters are replaced
				// with the tutorial entries, and the codes are placed in party slots by position,
				// so with codes 101/102 slot 0 gets 101 and slot 1 gets 102.
				if (supporterType == TutorialManager.BasicTutorialSupporterType.NormalParty)
				{
					NormalParty currentNormalParty = instance2.getCurrentNormalParty();
					if (currentNormalParty != null)
					{
						Supporter[] members = currentNormalParty.getMembers();
						for (int k = 0; k < members.Length; k++)
						{
							Supporter supporter = members[k];
							// Empty slots hold null or a default data code and are skipped.
							if (supporter != null && supporter.dataCode != default(DataCode.Value))
							{
								currentNormalParty.removeMember(members[k].dataCode);
							}
						}
						instance.setSupporters(this.tutorialSceneSupporterInfos);
						for (int l = 0; l < list.Count; l++)
						{
							currentNormalParty.setMember(l, (DataCode.Value)((int)list[l]));
						}
					}
				}
				else if (supporterType == TutorialManager.BasicTutorialSupporterType.RaidParty)
				{
					RaidParty currentRaidParty = instance2.getCurrentRaidParty();
					if (currentRaidParty != null)
					{
						Supporter[] members2 = currentRaidParty.getMembers();
						for (int m = 0; m < members2.Length; m++)
						{
							Supporter supporter2 = members2[m];
							if (supporter2 != null && supporter2.dataCode != default(DataCode.Value))
							{
								currentRaidParty.removeMember(members2[m].dataCode);
							}
						}
						instance.setSupporters(this.tutorialSceneSupporterInfos);
						for (int n = 0; n < list.Count; n++)
						{
							currentRaidParty.setMember(n, (DataCode.Value)((int)list[n]));
						}
					}
				}
			}
			else
			{
				// Restores both parties regardless of which type was replaced at start, since both
				// were copied then.
				instance.revertSupporters(this.originalSupporters);
				instance2.getCurrentNormalParty().copyFrom(this.originalNormalParty);
				instance2.getCurrentRaidParty().copyFrom(this.originalRaidParty);
			}
		}

		public void setClonedSupporterCardForDrag(Transform parent, bool attach, bool revert)
		{
			if (!MonoSingleton<TutorialController>.hasInstance())
			{
				return;
			}
			MonoSingleton<TutorialController>.instance.setClonedSupporterCardForDrag(parent, attach, revert);
		}

		private void checkStartNextTutorial(Protocol.TutorialCategory completedCategory)
		{
			// Only these five categories, once completed, trigger a fresh lobby scan for the next
			// tutorial; others end the chain.
			if (completedCategory == Protocol.TutorialCategory.registerSupperters || completedCategory == Protocol.TutorialCategory.equipEquipment || completedCategory == Protocol.TutorialCategory.equipEnchant || completedCategory == Protocol.TutorialCategory.prefixComposite || completedCategory == Protocol.TutorialCategory.normalSkill)
			{
				this.checkTutorial_InLobby();
			}
		}

		private void initializeTutorialInLobby()
		{
			// Basic never loads the controller prefab here; other categories create it under this
			// object when missing.
			if (this.currCategory != Protocol.TutorialCategory.Basic && !MonoSingleton<TutorialController>.hasInstance())
			{
				GameObject obj = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab("TutorialController");
				UnityEngine.Object.Instantiate<GameObject>(obj, base.transform);
			}
			// Unlike initializeForStage, lobby tutorials ask the controller to proceed to its next
			// step as part of initialization.
			bool proceedNextStep = true;
			if (!MonoSingleton<TutorialController>.instance.initialize(this.currOrder, this.currCategory, proceedNextStep))
			{
				this.stopTutorial(true);
			}
		}

		private void clearInfo()
		{
			// Resetting both fields makes isPlaying false even if the controller is still
			// mid-step, and deinitialize tears the controller's own state down.
			this.currOrder = TutorialOrderType.None;
			this.currCategory = Protocol.TutorialCategory.None;
			if (MonoSingleton<TutorialController>.hasInstance())
			{
				MonoSingleton<TutorialController>.instance.deinitialize(false);
			}
		}

		private bool enablePlayInLobby(Protocol.TutorialCategory category)
		{
			Account instance = Singleton<Account>.instance;
			// Every category first needs the account's enableTutorial check and an active avatar;
			// the switch then adds per-category conditions.
			if (!instance.enableTutorial(category))
			{
				return false;
			}
			Avatar activeAvatar = instance.activeAvatar;
			if (activeAvatar == null)
			{
				return false;
			}
			switch (category)
			{
			case Protocol.TutorialCategory.Basic:
				return MonoSingleton<SceneManager>.instance.currentSceneCode == PropertyTable.tutorialSceneCode && MonoSingleton<PlayManager>.hasInstance() && MonoSingleton<PlayManager>.instance.isPlaying;
			case Protocol.TutorialCategory.registerSupperters:
				// Supporter registration is offered only when neither main nor sub supporter is
				// set and the account owns at least two supporters.
				return instance.mainSupporter == null && instance.subSupporter == null && 2 <= instance.supporterCount;
			case Protocol.TutorialCategory.stageEnter:
				return true;
			case Protocol.TutorialCategory.equipEquipment:
			case Protocol.TutorialCategory.equipEnchant:
				return true;
			case Protocol.TutorialCategory.stageEnter_2:
				return activeAvatar.isClearedStageBySceneCode(DataCode.STA_2_6);
			case Protocol.TutorialCategory.prefixComposite:
			case Protocol.TutorialCategory.prefixAttach:
				return true;
			case Protocol.TutorialCategory.normalSkill:
			case Protocol.TutorialCategory.transformSkill:
				// Both skill tutorials need avatar level 5 or higher; jobChangeQuest below needs
				// level 20 or higher and a job lock state whose integer value is below 1.
				return 5 <= activeAvatar.currentLevel;
			case Protocol.TutorialCategory.bonfire:
				return true;
			case Protocol.TutorialCategory.hiddenStageAndParty:
				// These categories are never started from the lobby scan, so they begin in other
				// ways such as initializeForStage or saveHelpOnlyTutorial.
				return false;
			case Protocol.TutorialCategory.tower:
				return false;
			case Protocol.TutorialCategory.arena:
				return false;
			case Protocol.TutorialCategory.jobChangeQuest:
			{
				Protocol.JobUnlockState jobLockState = activeAvatar.getJobLockState();
				return (int)jobLockState < 1 && 20 <= activeAvatar.currentLevel;
			}
			case Protocol.TutorialCategory.jobChange:
				// jobChange needs jobChangeQuest already played and a job lock state whose integer
				// value is at least 2.
				return instance.isPlayedTutorial(Protocol.TutorialCategory.jobChangeQuest) && 2 <= (int)activeAvatar.getJobLockState();
			case Protocol.TutorialCategory.expedition:
				return false;
			case Protocol.TutorialCategory.raid:
				return false;
			case Protocol.TutorialCategory.supporterEvolve:
				return this.hasEvolvableSupporter();
			}
			return false;
		}

		private void showHelpPage()
		{
			DialogBase dialogBase = null;
			// The bonfire help lives in the pay box: if none is open, purchaseCampfire is called
			// and the search repeats, and the help page opens only if a box is found then.
			if (this.currCategory == Protocol.TutorialCategory.bonfire)
			{
				DialogPayBox dialogPayBox = UnityEngine.Object.FindObjectOfType<DialogPayBox>();
				if (null == dialogPayBox)
				{
					MonoSingleton<CommonPayBox>.instance.purchaseCampfire(null, null);
				}
				dialogPayBox = UnityEngine.Object.FindObjectOfType<DialogPayBox>();
				if (null != dialogPayBox)
				{
					dialogPayBox.openHelpPageByTutorial();
				}
				return;
			}
			if (this.currCategory == Protocol.TutorialCategory.hiddenStageAndParty)
			{
				// Each of these categories looks for its own open dialog; expedition tries the
				// register dialog before the general one, and any other category shows nothing.
				dialogBase = UnityEngine.Object.FindObjectOfType<DialogExpeditionBattleInfo>();
			}
			else if (this.currCategory == Protocol.TutorialCategory.tower)
			{
				dialogBase = UnityEngine.Object.FindObjectOfType<DialogTowerMenu>();
			}
			else if (this.currCategory == Protocol.TutorialCategory.arena)
			{
				dialogBase = UnityEngine.Object.FindObjectOfType<DialogPVP>();
			}
			else if (this.currCategory == Protocol.TutorialCategory.jobChange)
			{
				dialogBase = UnityEngine.Object.FindObjectOfType<DialogJobChange>();
			}
			else if (this.currCategory == Protocol.TutorialCategory.expedition)
			{
				dialogBase = UnityEngine.Object.FindObjectOfType<DialogExpeditionRegister>();
				if (null == dialogBase)
				{
					dialogBase = UnityEngine.Object.FindObjectOfType<DialogExpedition>();
				}
			}
			else
			{
				if (this.currCategory != Protocol.TutorialCategory.raid)
				{
					return;
				}
				dialogBase = UnityEngine.Object.FindObjectOfType<DialogMultiPlayRaid>();
			}
			// A missing dialog is silently skipped, so completion still proceeds without a help
			// page.
			if (null != dialogBase)
			{
				dialogBase.openHelpPage(this.currCategory, 0);
			}
		}

		private void finishProcess(bool shouldComplete, Protocol.TutorialCategory category)
		{
			if (shouldComplete)
			{
				// Completion is recorded before clearInfo, and the next-tutorial check runs last
				// so checkTutorial_InLobby sees this category as played and the state as cleared.
				Singleton<Account>.instance.completeTutorial(category);
			}
			this.clearInfo();
			this.checkStartNextTutorial(category);
		}

		private void addToBasicTutorialSupporters(uint npcCode, TutorialManager.BasicTutorialSupporterType supporterType)
		{
			// Only the npc code is filled in; level, equipment and other fields keep their
			// defaults.
			Protocol.SupporterInfo item = new Protocol.SupporterInfo
			{
				npcCode = npcCode
			};
			this.tutorialSceneSupporterInfos.Add(item);
		}

		/// <summary>
		/// Builds a protocol entry from a live supporter: code, level and experience, each equipped
		/// item converted with its equip type as the slot value, state and card count, with level
		/// and card count narrowed to ushort.
		/// </summary>
		private Protocol.SupporterInfo getSupporterInfo(DataCode.Value npcCode, Supporter supporter)
		{
			Protocol.SupporterInfo supporterInfo = new Protocol.SupporterInfo();
			supporterInfo.npcCode = (uint)npcCode;
			supporterInfo.level = (ushort)supporter.currentLevel;
			supporterInfo.experience = supporter.currentExperience;
			supporterInfo.equipments = new List<Protocol.ItemInfo>();
			List<EquipmentItem> equipments = supporter.getEquipments();
			for (int i = 0; i < equipments.Count; i++)
			{
				EquipmentItem equipmentItem = equipments[i];
				supporterInfo.equipments.Add(new Protocol.ItemInfo(equipmentItem, (int)equipmentItem.equipType));
			}
			supporterInfo.state = supporter.state;
			supporterInfo.cardCount = (ushort)supporter.cardCount;
			return supporterInfo;
		}

		private bool hasEvolvableSupporter()
		{
			// The account exposes an enumerator rather than the dictionary, so the loop walks it
			// with MoveNext and stops at the first supporter that can evolve.
			Dictionary<DataCode.Value, Supporter>.Enumerator supporters = Singleton<Account>.instance.supporters;
			while (supporters.MoveNext())
			{
				if (supporters.Current.Value.isEvolutionable())
				{
					return true;
				}
			}
			return false;
		}

		private bool isClearedTargetStage(DataCode.Value stageCode)
		{
			return Singleton<Account>.instance.activeAvatar.clearedStagesManager.isClearedStageBySceneCode(stageCode);
		}

		private void applyTutorialResult(Protocol.TutorialCategory category, Protocol.ItemInfo reward)
		{
			// The enchant tutorial shows its result through the ItemEnhance found in the scene
			// before any reward is added.
			if (category == Protocol.TutorialCategory.equipEnchant)
			{
				ItemEnhance itemEnhance = UnityEngine.Object.FindObjectOfType<ItemEnhance>();
				itemEnhance.tutorial_showEnhanceResult();
			}
			// A null reward or one with the default item code adds nothing to the inventory.
			if (reward != null && reward.itemDataCode != default(DataCode.Value))
			{
				this.addRewardToInventory(category, reward);
			}
		}

		private void addRewardToInventory(Protocol.TutorialCategory category, Protocol.ItemInfo itemInfo)
		{
			EquipTemplate template = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(itemInfo.itemDataCode);
			EquipmentItem equipmentItem = new EquipmentItem(itemInfo.itemId, template, (int)itemInfo.level, itemInfo.lockState, itemInfo.getRarity(), itemInfo.revisionPoint, false);
			// Each prefix slot and the options are applied only when their first code is non-zero,
			// so a zero code leaves that part of the item empty.
			if (itemInfo.prefixCode1 != 0u)
			{
				equipmentItem.prefixSlot.attachPrefix(0, new Prefix(itemInfo.prefixCode1, itemInfo.blessed1));
			}
			if (itemInfo.prefixCode2 != 0u)
			{
				equipmentItem.prefixSlot.attachPrefix(1, new Prefix(itemInfo.prefixCode2, itemInfo.blessed2));
			}
			if (itemInfo.optionCode1 != 0u)
			{
				equipmentItem.setOptions(itemInfo);
			}
			InventoryItem item = equipmentItem;
			Singleton<Account>.instance.inventory.addItem(item, false);
			// After the prefixAttach tutorial the open tooltip is pointed at the new item id so it
			// shows the rewarded item.
			if (category == Protocol.TutorialCategory.prefixAttach)
			{
				ItemTooltip itemTooltip = UnityEngine.Object.FindObjectOfType<ItemTooltip>();
				itemTooltip.updateDisplayItemID(itemInfo.itemId);
			}
		}

		private void reqEndBasicTutorial()
		{
			Account account = Singleton<Account>.instance;
			// The server supplies the clear result shown by the controller; on failure
			// requestErrorAction receives the retry callback so the request can be sent again.
			MonoSingleton<SessionManager>.instance.endTutorial(account.id, account.activeAvatar.id, delegate(RequestResultCode requestResultCode, Protocol.StageClearResult result, Action retryCallback)
			{
				if (SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<TutorialController>.instance.tryNextStep(result);
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		private void reqRetireBasicTutorial()
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.skipTutorial(account.id, account.activeAvatar.id, delegate(RequestResultCode requestResultCode, Protocol.PublicResult result, Action retryCallback)
			{
				// Play resumes before the result is checked, so the game is not left paused while
				// an error is handled.
				MonoSingleton<PlayManager>.instance.continuePlay();
				if (SessionManager.isOK(requestResultCode))
				{
					DialogEventController dialogEventController = UnityEngine.Object.FindObjectOfType<DialogEventController>();
					if (null != dialogEventController)
					{
						// Closes an open event reward dialog, if any, before leaving, then clears
						// state and records Basic as completed before changing scene.
						dialogEventController.gevRewardClose();
					}
					this.clearInfo();
					account.completeTutorial(Protocol.TutorialCategory.Basic);
					MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.Lobby, SceneSubType.None, null, true);
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		private void reqSaveTutorial(bool shouldFinishProcess)
		{
			Account account = Singleton<Account>.instance;
			// The category is captured now because finishProcess calls clearInfo, which resets
			// currCategory; the callback and the later applyTutorialResult must still target the
			// category that was saved.
			Protocol.TutorialCategory saveTargetCategory = this.currCategory;
			MonoSingleton<SessionManager>.instance.clearTutorial(account.id, saveTargetCategory, TutorialOrderType.Tutorial, 0u, delegate(RequestResultCode requestResultCode, Protocol.TutorialEndCategoryResult result, Action retryCallback)
			{
				if (SessionManager.isOK(requestResultCode))
				{
					// With shouldFinishProcess the save also clears state and may chain the next
					// tutorial; without it only the account records completion, and the reward is
					// applied in both cases.
					if (shouldFinishProcess)
					{
						this.finishProcess(true, saveTargetCategory);
					}
					else
					{
						account.completeTutorial(saveTargetCategory);
					}
					this.applyTutorialResult(saveTargetCategory, result.rewards);
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}
	}
}
