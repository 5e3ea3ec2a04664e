/*
 * Keeps one session-wide controller alive across scene loads: it ticks global timers each frame
 * and turns stage-start requests into loaded play scenes. A start request passes the pet warning
 * popup and, when online, a SessionManager call. Only an accepted reply spends fatigue and reaches
 * playGame, which stores the auto-skill and team choices in fields that readyPlay, setAutoMode and
 * the multiplayer callbacks read once the play scene has loaded. Fatigue regeneration is tracked
 * in _remainTime, whose tick count also serves as a "countdown running" flag. Battle power and
 * supporter ranking are measured on a hidden dummy Player or Npc that is loaded once and enabled
 * only for each calculation. resetApplication tears down singletons and scene objects, then
 * reloads scene 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lnk;
using UnityEngine;
using UnityEngine.SceneManagement;
using Pelteto;
using Pelteto.Multi;
using Pelteto.Protocol;
using static Pelteto.DataCode;
using CodeStage.AntiCheat.Detectors;

namespace Pelteto
{
    /// <summary>
    /// Implements MultiPlayManagerCallback alongside its singleton role. Init marks it
    /// DontDestroyOnLoad, so its fields survive every scene change until resetApplication destroys
    /// it.
    /// </summary>
    public class GameManager : MonoSingleton<GameManager>, MultiPlayManagerCallback
    {
        public const bool usingAssetUpdater = true;

        enum GameState
        {
            LoggedOut,
            LoggedIn,
        }

        enum ErrorActionType
        {
            restart,
            retry,
        }

        /// <summary>
        /// Chooses Init's path. True runs the crash, anti-cheat, error and platform setup; false
        /// instead loads every data table right away.
        /// </summary>
        public bool isFirst;

        /// <summary>
        /// login, through transitState, is the only writer of this state in this class.
        /// </summary>
        private GameState _currentLoginState;

        public ShowWindowAvatar showWindowAvatar;

        private bool _isOnline;

        /// <summary>
        /// Static, so it outlives this instance. Update advances it once per frame, right after
        /// TimeManager.
        /// </summary>
        public static EntityTicker entityTicker = new EntityTicker();

        /// <summary>
        /// Not a wall-clock time: its Ticks hold the remaining regeneration time counted from
        /// DateTime.MinValue. MinValue (0 ticks) means no countdown is running. useFatigue and the
        /// offline path of updateFatigue set it to MinValue plus 10 minutes, which is 6,000,000,000
        /// ticks. reqUpdateFatigue sets it to MinValue plus the server's leftTime seconds.
        /// </summary>
        private DateTime _remainTime;

        /// <summary>
        /// Replaced wholesale by reqLimitedContents on each successful reply. Read by the
        /// isLimitedContents overloads and by getLimitedContentsVersion.
        /// </summary>
        private List<LimitedContents> limitedContents = new List<LimitedContents>();

        /// <summary>
        /// Starts at MinValue, so the first reqLimitedContents is never throttled. Only a
        /// successful reply moves it, so a failed request leaves the next call free to try again.
        /// </summary>
        private DateTime lastLimitedContentsUpdateTime = DateTime.MinValue;

        /// <summary>
        /// Set by playGame for the stage about to load and forced off for job preview in readyPlay.
        /// Read later by setAutoMode and multiPlayStarted.
        /// </summary>
        private bool _useAutoSkill;

        /// <summary>
        /// Recorded by playGame. multiPlayPrepared and multiPlayStarted pass it on, so the local
        /// player spawns and starts on that side.
        /// </summary>
        private TeamType _teamType;

        private MultiPlayUserInfo _pvpUserInfo;

        /// <summary>
        /// Filled, together with the enemy info below, by initAvatar from SupporterManager for
        /// online total-war stages. Handed to TotalWarGameMode once preparePlay calls back.
        /// </summary>
        private TotalWarUserInfo _allyTotalWarUserInfo;

        private TotalWarUserInfo _enemyTotalWarUserInfo;

        /// <summary>
        /// Filled by initAvatar for online guild total-war stages and passed to
        /// GuildTotalWarGameMode in readyPlay.
        /// </summary>
        private GuildTotalWarUserInfo _guildTotalWarUserInfo;

        /// <summary>
        /// getBuffList reuses this list on every call. A list returned earlier is therefore cleared
        /// and refilled by the next call.
        /// </summary>
        private List<BuffInfo> _buffInfoList = new List<BuffInfo>();

        /// <summary>
        /// Hidden Player created lazily by loadDummyPlayer under this object. It stays disabled
        /// except during a battle-power calculation.
        /// </summary>
        private Player _dummyPlayer;

        /// <summary>
        /// NPC counterpart of the dummy player, used for supporter stats and supporter ranking.
        /// </summary>
        private Npc _dummyNpc;

        public bool isLoggedIn
        {
            get
            {
                return _currentLoginState == GameState.LoggedIn;
            }
        }

        public bool isOnline
        {
            get
            {
                return _isOnline;
            }
        }

        public bool isCinemaPlaying { get; private set; }

        public bool isEpisodeScene
        {
            get { return MonoSingleton<SceneManager>.instance.currentSceneType == SceneType.ScenarioStage; }
        }

        /// <summary>
        /// Returns the raw _remainTime. Callers get a duration encoded as ticks past MinValue, not
        /// a moment in time.
        /// </summary>
        public DateTime fatigueRefreshRemainTime
        {
            get
            {
                return _remainTime;
            }
        }

        /// <summary>
        /// Server time stamped when a daily dungeon start is requested, before the popup appears or
        /// any reply arrives.
        /// </summary>
        public DateTime dailyBattleStart;

        public bool useAutoSkill
        {
            get
            {
                return _useAutoSkill;
            }
        }

        /// <summary>
        /// Must be set before a raid start reply reaches ackStartRaid, which looks up the ticket
        /// cost from it.
        /// </summary>
        public Value raidTableCode { get; set; }

        public bool raidUseAutoSkill { get; set; }

        public Value previewPlayerCode { get; set; }

        public Value pvpCode { get; set; }

        public Value currentTowerCode { get; set; }

        public Value currentGuildTotalWarCode { get; set; }

        /// <summary>
        /// Read by reqStartHiddenStage for both the fatigue check and the server request.
        /// </summary>
        public Value hiddenStageCode { get; set; }

        public bool useAutoSkillHiddenStage { get; set; }

        public bool isHiddenStage { get; set; }

        /// <summary>
        /// checkFullInvenAndRun compares it with RetryStage. A retry reopens the world map; any
        /// other try prompts with an inventory shortcut.
        /// </summary>
        public PlayTryType playTryType { get; set; }

        /// <summary>
        /// Set by lobbySceneLoaded on the first lobby, online or not. The attendance claim there
        /// therefore happens at most once per instance.
        /// </summary>
        public bool wasLobbySceneLoadedOnce { get; private set; }

        public BackButtonManager backButtonManager { get; set; }

        public AttendanceCheckManager attendanceCheckManager { get; set; }

        public TeamType teamType
        {
            get
            {
                return _teamType;
            }
        }

        /// <summary>
        /// While true, canActivatePauseOrBackButton refuses, and that also blocks pausePlay.
        /// </summary>
        public bool playingBossEncounter { get; set; }

        public int purchaseInitState { get; set; }

        /// <summary>
        /// Runs when the singleton is set up. DontDestroyOnLoad comes first, so the components
        /// added below survive scene changes. MainThreadManager is created here, and
        /// lobbySceneReadied later queues work through it.
        /// </summary>
        public override void Init()
        {
            DontDestroyOnLoad(this);

            MainThreadManager.Create();

            if (isFirst == true)
            {
                setupCrashReporter();
                setupAntiCheatDetector();
                setupErrorHandler();
                PlatFormService.initialize();
            }
            else
            {
                // Without the first-launch setup, the data tables are loaded here directly.
                var dataTableLoader = Singleton<DataTableLoader>.instance;
                dataTableLoader.loadAll();

                // 오프라인 테스트를 위해 강제 셋
                setOnlineMode(isOnline);
            }

            // The FPS counter is attached to this persistent object, so it lives as long as the
            // manager.
            gameObject.AddComponent<FpsCounter>();

            MonoSingleton<AndroidManager>.instance.nop();

            // lobbySceneLoaded uses attendanceCheckManager, so Init must have run before the first
            // lobby loads.
            backButtonManager = new BackButtonManager();
            attendanceCheckManager = new AttendanceCheckManager();
        }

        /// <summary>
        /// Per-frame order: the server-time clock first, then entity ticks, then back-button input,
        /// then the multiplayer connection if a MultiPlayManager exists.
        /// </summary>
        void Update()
        {
            TimeManager.tick();
            entityTicker.tick();

            if (backButtonManager != null)
            {
                backButtonManager.Update();
            }

            if (MonoSingleton<MultiPlayManager>.hasInstance())
            {
                MonoSingleton<MultiPlayManager>.instance.tick();
            }
        }

        /// <summary>
        /// When paused during an unfinished multiplayer dual stage, the match is reported as
        /// cancelled before anything else. Then single play is paused, or the HUD handler runs on
        /// resume. Server time is resynced last, and only on resume.
        /// </summary>
        void OnApplicationPause(bool pauseState)
        {
            if (MonoSingleton<PlayManager>.hasInstance() && pauseState)
            {
                var stageType = MonoSingleton<SceneManager>.instance.currentStageType;

                if (StageType.isMultiPlayDual(stageType) && MonoSingleton<PlayManager>.instance.isFinished == false
                    && MonoSingleton<MultiPlayManager>.hasInstance())
                {
                    MonoSingleton<MultiPlayManager>.instance.pvpFinished(PlayResult.cancel);
                }
            }

            // pausePlay does nothing outside a running single-play stage that allows pausing.
            pausePlay(pauseState);

            if (pauseState == false)
            {
                // Server time is resynced after returning from background, before the next Update
                // tick uses it.
                TimeManager.syncServerTimeAndInitialize();
            }
        }

        void OnApplicationQuit()
        {
        }

        public void nop()
        { }

        public void setOnlineMode(bool isOnline)
        {
            _isOnline = isOnline;
        }

        /// <summary>
        /// Common endpoint of every start path. The auto-skill and team fields are written before
        /// the template check, so they change even when the scene code is unknown and nothing
        /// loads. Auto-skill gold is charged here only for single-play scenes; multiplayer scenes
        /// are charged in multiPlayStarted, so each play is charged once. Stages that can't take a
        /// friend supporter drop any selected one before the scene loads.
        /// </summary>
        public void playGame(Value sceneCode, bool useAutoSkill = false, TeamType teamType = TeamType.none)
        {
            var account = Account.instance;

            _useAutoSkill = useAutoSkill;
            _teamType = teamType;

            var sceneTemplate = SceneTable.instance.getTemplate(sceneCode);
            if (sceneTemplate == null)
            {
                return;
            }

            if (_useAutoSkill && sceneTemplate.isMultiPlay == false)
            {
                account.decreaseGold(PropertyTable.autoSkillCost);
            }

            // 우정POINT 적용 불가 스테이지는 우정POINT 사용 해제
            if (StageType.canPlayWithFriendSupporter(sceneTemplate.stageType) == false)
            {
                account.releaseFriendSupporter();
            }

            SceneManager.instance.loadPlayScene(sceneCode);
        }

        /// <summary>
        /// When a friend supporter is usable, the scene load waits for the friend's equipment
        /// request. Its callback runs on success and failure alike, so play starts either way,
        /// after the server's lastUseTimeUTC is recorded. Otherwise any selection is released and
        /// play starts at once, with team type none.
        /// </summary>
        public void playGameWithFriendSupporter(Value sceneCode, bool useAutoSkill, DateTime lastUseTimeUTC)
        {
            // 우정POINT 체크
            var account = Account.instance;
            if (account.canUseFriendSupporter() == true)
            {
                setFriendSupporterEquipment(() =>
                {
                    account.updateFriendSupporterUseTime(lastUseTimeUTC);
                    playGame(sceneCode, useAutoSkill);
                });
            }
            else
            {
                account.releaseFriendSupporter();
                playGame(sceneCode, useAutoSkill);
            }
        }

        /// <summary>
        /// Stores the expedition key and event number on the active avatar before starting. Team
        /// type falls back to none.
        /// </summary>
        public void playGame(Value sceneCode, int expeditionKey, sbyte eventNumber, bool useAutoSkill)
        {
            var avatar = Account.instance.activeAvatar;
            avatar.expeditionKey = expeditionKey;
            avatar.eventNumber = eventNumber;

            playGame(sceneCode, useAutoSkill);
        }

        /// <summary>
        /// Stores the option in ContinuousBattleManager before reqGameStart queries
        /// isContinuousBattle from it.
        /// </summary>
        public void reqGameStartNormal(MapConfig mapConfig, ContinuousBattleOption option)
        {
            MonoSingleton<ContinuousBattleManager>.instance.setContinuousBattleOption(option);
            reqGameStart(mapConfig, option.useAutoSkill);
        }

        /// <summary>
        /// Same as reqGameStartNormal, but for a daily dungeon code.
        /// </summary>
        public void reqGameStartDaily(Value dailyDungeonCode, ContinuousBattleOption option)
        {
            MonoSingleton<ContinuousBattleManager>.instance.setContinuousBattleOption(option);
            reqDailyDungeonGameStart(dailyDungeonCode, option.useAutoSkill);
        }

        /// <summary>
        /// Fatigue is only checked here. It is spent after the server accepts, or at once when
        /// offline, so a refused request costs nothing. Example: an enterFatigueCost of 6 with 5
        /// fatigue shows the not-enough box and sends nothing. The continuous-battle flag is read
        /// once, before the pet popup, and that single value drives both the request and the reply
        /// handling.
        /// </summary>
        public void reqGameStart(MapConfig mapConfig, bool useAutoSkill, bool isHidden = false)
        {
            var sceneCode = mapConfig.sceneCode;
            var sceneTemplate = SceneTable.instance.getTemplate(sceneCode);

            if (enableFatigue(sceneTemplate.enterFatigueCost) == false)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_fatigue"), null);
                return;
            }

            bool isContinuousBattle = false;

            if (MonoSingleton<ContinuousBattleManager>.hasInstance())
            {
                isContinuousBattle = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
            }

            // The start is issued from the callback handed to petActivePointWarningPopup.
            ContentManager.instance.petActivePointWarningPopup(isContinuousBattle, () =>
            {
                if (isOnline == true)
                {
                    var account = Account.instance;
                    var supporterManager = SupporterManager.instance;

                    // 우정포인트 설정
                    AccountId friendAccountId = AccountId.invalid;
                    // An invalid id and code are sent unless the account can use a friend
                    // supporter.
                    Value friendSupporterDataCode = Value.Invalid;
                    if (account.canUseFriendSupporter() == true)
                    {
                        friendAccountId = account.selectedFriendSupporterAccountId();
                        friendSupporterDataCode = account.friendSupporterData.info.representSupporterId;
                    }

                    // The party type is reduced to its last decimal digit before the byte cast: a
                    // value of 12 is sent as 2.
                    SessionManager.instance.startStage(Account.instance.id, Account.instance.activeAvatar.id,
                            sceneCode, useAutoSkill, (byte)((int)supporterManager.selectedNormalPartyType % 10),
                            isContinuousBattle, friendAccountId, friendSupporterDataCode,
                            (requestResultCode, stageStartResult, retryCallback) =>
                            {
                                if (SessionManager.isOK(requestResultCode))
                                {
                                    // Fatigue is spent only after the server accepts the start.
                                    useFatigue(sceneTemplate.enterFatigueCost);

                                    if (isContinuousBattle == true)
                                    {
                                        MonoSingleton<ContinuousBattleManager>.instance.increaseContinuousBattleCount(1);
                                        // Each accepted continuous-battle run bumps the count by
                                        // one and switches screen dimming off.
                                        Mobile.setScreenDimming(false);
                                    }

                                    account.setInGamePet(stageStartResult.pet);

                                    // The scene to load comes from the server's reply, not from
                                    // the requested sceneCode.
                                    playGameWithFriendSupporter(stageStartResult.sceneCode, useAutoSkill,
                                            stageStartResult.lastUseTimeUTC);
                                }
                                else
                                {
                                    // Failures go to SessionManager together with the retry
                                    // callback from the reply. No fatigue is spent.
                                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                                }
                            });
                }
                else
                {
                    // Offline play spends fatigue and starts at once, with no friend support and
                    // no continuous-battle count.
                    useFatigue(sceneTemplate.enterFatigueCost);
                    playGame(sceneCode, useAutoSkill);
                }
            });
        }

        /// <summary>
        /// Same flow as reqGameStart, but for a daily dungeon code and with no fatigue check up
        /// front. The fatigue cost and the scene are looked up through the dungeon template only
        /// after the reply. Offline, a continuous-battle run is still counted, but dimming and the
        /// pet are left alone.
        /// </summary>
        public void reqDailyDungeonGameStart(Value dailyDungeonCode, bool autoSkill)
        {
            var account = Account.instance;
            var supporterManager = SupporterManager.instance;

            // Stamped before the popup, so it marks the request time even if the start never
            // happens.
            dailyBattleStart = TimeManager.serverTime;

            bool isContinuousBattle = false;

            if (MonoSingleton<ContinuousBattleManager>.hasInstance())
            {
                isContinuousBattle = MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle();
            }

            ContentManager.instance.petActivePointWarningPopup(isContinuousBattle, () =>
            {
                if (isOnline == true)
                {
                    // 우정포인트 설정
                    var friendAccountId = AccountId.invalid;
                    var friendSupporterDataCode = Value.Invalid;
                    if (account.canUseFriendSupporter() == true)
                    {
                        friendAccountId = account.selectedFriendSupporterAccountId();
                        friendSupporterDataCode = account.friendSupporterData.info.representSupporterId;
                    }

                    SessionManager.instance.startDailyDungeon(account.id, account.activeAvatar.id, dailyDungeonCode, autoSkill,
                            (byte)((int)supporterManager.selectedNormalPartyType % 10),
                            friendAccountId, friendSupporterDataCode,
                            (requestResultCode, stageStartResult, retryCallback) =>
                            {
                                if (SessionManager.isOK(requestResultCode))
                                {
                                    // The dungeon template maps to a scene code. That scene's
                                    // template holds both the fatigue cost and the scene to load.
                                    var dungeonTemplate = DailyDungeonTable.instance.getTemplate(dailyDungeonCode);
                                    var sceneTemplate = SceneTable.instance.getTemplate(dungeonTemplate.sceneCode);

                                    useFatigue(sceneTemplate.enterFatigueCost);

                                    if (isContinuousBattle == true)
                                    {
                                        MonoSingleton<ContinuousBattleManager>.instance.increaseContinuousBattleCount(1);
                                        Mobile.setScreenDimming(false);
                                    }

                                    account.setInGamePet(stageStartResult.pet);

                                    playGameWithFriendSupporter(sceneTemplate.sceneCode, autoSkill,
                                            stageStartResult.lastUseTimeUTC);
                                }
                                else
                                {
                                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                                }
                            });
                }
                else
                {
                    var dungeonTemplate = DailyDungeonTable.instance.getTemplate(dailyDungeonCode);
                    var sceneTemplate = SceneTable.instance.getTemplate(dungeonTemplate.sceneCode);

                    useFatigue(sceneTemplate.enterFatigueCost);

                    if (isContinuousBattle == true)
                    {
                        MonoSingleton<ContinuousBattleManager>.instance.increaseContinuousBattleCount(1);
                    }

                    playGame(sceneTemplate.sceneCode, autoSkill);
                }
            });
        }

        /// <summary>
        /// The friend-supporter choice is captured before the pet popup. The request is always sent
        /// to the server, with no fatigue check or cost. On success the tower code is remembered
        /// and the tower keys are updated from the reply. If the tower template is missing, nothing
        /// further happens and no scene loads.
        /// </summary>
        public void reqTowerGameStart(Value towerCode, bool autoSkill)
        {
            Account account = Account.instance;

            // 우정포인트 설정
            AccountId friendId = AccountId.invalid;
            Value npcCode = Value.Invalid;
            if (account.canUseFriendSupporter() == true)
            {
                friendId = account.selectedFriendSupporterAccountId();
                npcCode = account.friendSupporterData.info.representSupporterId;
            }

            ContentManager.instance.petActivePointWarningPopup(false, () =>
            {
                SessionManager.instance.startTowerScene(account.id, account.activeAvatar.id, towerCode, autoSkill,
                      (byte)((int)SupporterManager.instance.selectedNormalPartyType % 10),
                      friendId, npcCode, (requestResultCode, towerStartResult, retryCallback) =>
                      {
                          if (SessionManager.isOK(requestResultCode))
                          {
                              var template = TowerTable.instance.getTemplate(towerCode);
                              if (template != null)
                              {
                                  currentTowerCode = towerCode;
                                  TowerKeyManager.instance.updateKeys(towerStartResult.keyInfo);
                                  account.setInGamePet(towerStartResult.pet);

                                  playGameWithFriendSupporter(template.sceneCode, autoSkill,
                                          towerStartResult.lastUseTimeUTC);
                              }
                          }
                          else
                          {
                              SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                          }
                      });
            });
        }

        /// <summary>
        /// MinValue means no regeneration countdown is running; updateFatigue then returns an empty
        /// string.
        /// </summary>
        public void resetFatigueRefreshRemainTime()
        {
            _remainTime = DateTime.MinValue;
        }

        /// <summary>
        /// Asks the server for the selected avatar's fatigue. Skipped when there is no account,
        /// when the avatar id is 0, or while avatars are being selected. The reply is applied to
        /// the avatar id captured at request time, even if another avatar has become active since,
        /// and is ignored if that avatar is gone.
        /// </summary>
        public void reqUpdateFatigue()
        {
            if (Account.hasInstance() == false)
            {
                return;
            }

            Account account = Account.instance;
            AvatarId avatarId = account.selectedAvatarId;

            if ((ulong)avatarId == 0)
            {
                return;
            }

            // 아바타 생성 중일 땐 체력동기화를 사용하지 않는다.
            if (SceneManager.instance.isSelectAvatar == true)
            {
                return;
            }

            SessionManager.instance.updateFatigue(account.id, avatarId, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value != null)
                    {
                        Avatar avatar = account.findAvatarFromID(avatarId);

                        if (avatar == null)
                        {
                            return;
                        }
                        // The countdown is rebuilt from MinValue. A leftTime of 300 leaves
                        // 3,000,000,000 ticks, which updateFatigue treats as a running countdown;
                        // a leftTime of 0 leaves 0 ticks, so no countdown shows.
                        resetFatigueRefreshRemainTime();

                        avatar.setFatigue(value.fatigue);
                        avatar.setFatigueUpdateTime(value.fatigueUpdateTime);

                        _remainTime = _remainTime.AddSeconds(value.leftTime);
                    }
                }
                else
                {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        /// <summary>
        /// Returns the mm:ss text until the next fatigue point, or an empty string when fatigue is
        /// full or no countdown runs. Full fatigue also clears the countdown and the avatar's
        /// update time. The countdown value only acts as an on/off flag; the time shown is worked
        /// out from the avatar's fatigueUpdateTime against server time.
        /// </summary>
        public string updateFatigue()
        {
            var avatar = Account.instance.activeAvatar;
            if (avatar == null)
            {
                return string.Empty;
            }

            var fatigueMax = avatar.getMaxFatigueLimit();

            if (avatar.fatigue >= fatigueMax)
            {
                resetFatigueRefreshRemainTime();

                avatar.setFatigueUpdateTime(DateTime.MinValue);
                return string.Empty;
            }

            // 피로도 회복 남은 시간이 있다면
            if (_remainTime.Ticks > 0)
            {
                // Becomes the avatar's new update time whenever a ten-minute step is taken.
                var currentSystemTime = TimeManager.serverTimeUTC.ToLocalTime();
                var lastLocalTime = TimeManager.toServerLocalTime(avatar.fatigueUpdateTime);
                // How long ago the last fatigue update was, measured in server local time.
                var diff = TimeManager.serverTime - lastLocalTime;

                // 10분이 지났다면
                if (10 <= diff.TotalMinutes)
                {
                    // Online, the server decides the new value. The update time moves to now, a
                    // sync is requested, and this call returns 00:00.
                    if (MonoSingleton<GameManager>.instance.isOnline == true)
                    {
                        avatar.setFatigueUpdateTime(currentSystemTime);
                        reqUpdateFatigue();

                        return "00:00";
                    }
                    else
                    {
                        // Offline, one point is granted per elapsed step. The method then calls
                        // itself to recompute the text from the new state, and reaching the cap
                        // stops the countdown.
                        avatar.increaseFatigue(1);
                        if(avatar.fatigue >= fatigueMax)
                        {
                            resetFatigueRefreshRemainTime();
                            avatar.setFatigueUpdateTime(DateTime.MinValue);
                        }
                        else
                        {
                            avatar.setFatigueUpdateTime(currentSystemTime);
                            _remainTime = new DateTime().AddMinutes(10);
                        }

                        return updateFatigue();
                    }
                }

                // Minutes and Seconds are components of diff, not totals. Example: a diff of 3 min
                // 20 s gives 10 - 3 - 1 = 6 and 60 - 20 - 1 = 39, so "06:39"; a diff of 0 s gives
                // "09:59".
                long remainMin = 10 - diff.Minutes - 1;
                long remainSec = 60 - diff.Seconds - 1;

                return string.Format("{0:D2}:{1:D2}", remainMin, remainSec);
            }

            return string.Empty;
        }

        /// <summary>
        /// Spends fatigue on the active avatar and schedules the fatigue notification. If fatigue
        /// drops below the cap while no countdown runs, a fresh ten-minute countdown starts from
        /// now. A countdown that is already running is left alone, so repeated spending doesn't
        /// restart it.
        /// </summary>
        public void useFatigue(ushort needPoint)
        {
            var avatar = Account.instance.activeAvatar;
            avatar.decreaseFatigue(needPoint);

            NotificationService.instance.scheduleLocalNotification(NotificationType.Fatigue, null);

            if (avatar.getMaxFatigueLimit() > avatar.fatigue && DateTime.MinValue == _remainTime)
            {
                _remainTime = new DateTime().AddMinutes(10);
                avatar.setFatigueUpdateTime(TimeManager.serverTimeUTC.ToLocalTime());
            }
        }

        /// <summary>
        /// True when the active avatar holds at least needPoint. Fatigue 5 against a cost of 6
        /// gives false; 6 against 6 gives true.
        /// </summary>
        public bool enableFatigue(ushort needPoint)
        {
            if (Account.instance.activeAvatar.fatigue < needPoint)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// isLoggedIn reports true from here on, and TimeManager is initialized right after the
        /// state change.
        /// </summary>
        public void login()
        {
            // 여기서 한번만 부르도록.
            transitState(GameState.LoggedIn);
            TimeManager.instance.initialize();
        }

        /// <summary>
        /// Shows a native yes/no box. On an iPhone whose default platform isn't linked, the message
        /// and the No button become a link prompt, and choosing No starts the link. Yes logs out.
        /// No always invokes noCallback, which must not be null.
        /// </summary>
        public void logoutWithPrompt(Action noCallback)
        {
            string title = L10n.getText("txt_ui_setting_notice");
            string yes = L10n.getText("txt_ui_logout");
            string no = L10n.getText("txt_ui_cancel");
            string message = L10n.getText("txt_msg_setting_logout");

            bool canLinkGameCenter = Application.platform == RuntimePlatform.IPhonePlayer
                && Account.instance.isDefaultPlatformLinked() == false;
            if (canLinkGameCenter == true)
            {
                message = L10n.getText("txt_msg_setting_link_gamecenter");
                no = L10n.getText("txt_msg_setting_connect_gamecenter");
            }

            CommonMessageBox.showNativeYesNoPoup(message, (isYes) =>
            {
                if (isYes)
                {
                    logout();
                }
                else
                {
                    if (canLinkGameCenter == true)
                    {
                        PlatFormService.linkDefaultPlatform();
                    }

                    noCallback.Invoke();
                }
            }, title, yes, no);
        }

        /// <summary>
        /// The server logout is sent but not awaited; its reply is only logged on error. Auto-login
        /// is disabled, the platform signs out and resetApplication runs straight away.
        /// </summary>
        public void logout()
        {
            if (SessionManager.instance.isLoggedIn == true)
            {
                SessionManager.instance.logout((requestResultCode, retryCallback) =>
                {
                    if (!SessionManager.isOK(requestResultCode))
                    {
                        SessionManager.instance.logErrorMessage(requestResultCode);
                    }
                });
            }

            Settings.disableAutoLogin();
            PlatFormService.logout();
            resetApplication();
        }

        /// <summary>
        /// Called once a play scene has loaded. readyPlay starts the stage setup before the lobby
        /// buff icons, if present, refresh.
        /// </summary>
        public void playSceneLoaded()
        {
            readyPlay();

            if (MonoSingleton<BuffIconListInLobby>.hasInstance())
            {
                MonoSingleton<BuffIconListInLobby>.instance.reqBuffList();
            }

            // 순간이동 화면 최적화
            if (MonoSingleton<SceneManager>.instance.isMultiPlayRaid == true)
            {
                // Real-time shadows are turned off in multiplayer raid scenes.
                QualityManager.turnOffRealtimeShadow();
            }
        }

        public void lobbySceneLoaded()
        {
            // The first lobby of a session claims the day's attendance; the manager claims again each
            // server midnight.
            if (wasLobbySceneLoadedOnce == false && isOnline)
            {
                attendanceCheckManager.reqAttendanceReward();
            }
            // Set even when offline, so a session whose first lobby was offline never claims
            // attendance here later.
            wasLobbySceneLoadedOnce = true;

            if (isOnline == false)
            {
                setOnlineMode(false);
            }
        }

        /// <summary>
        /// The square setup and buff refresh are queued through MainThreadManager rather than run
        /// in the caller's context.
        /// </summary>
        public void lobbySceneReadied()
        {
            MainThreadManager.Run(() =>
            {
                var squareManager = MonoSingleton<SquareManager>.instance;
                var account = Account.instance;

                squareManager.initialize(account.activeAvatar);

                if (MonoSingleton<BuffIconListInLobby>.hasInstance())
                {
                    MonoSingleton<BuffIconListInLobby>.instance.reqBuffList();
                }
            });
        }

        /// <summary>
        /// Spawns the local player on the team stored by playGame and hands it straight to the
        /// callback.
        /// </summary>
        public void multiPlayPrepared(Action<Player> callback)
        {
            var localPlayer = MonoSingleton<PlayManager>.instance.spawnLocalPlayerForMultiPlay(_teamType);

            callback(localPlayer);
        }

        /// <summary>
        /// Multiplayer start. Auto-skill gold is charged here, the counterpart of the single-play
        /// charge in playGame.
        /// </summary>
        public void multiPlayStarted()
        {
            if (_useAutoSkill == true)
            {
                Account.instance.decreaseGold(PropertyTable.autoSkillCost);
            }

            MonoSingleton<PlayManager>.instance.startPlay(_teamType);
        }

        /// <summary>
        /// Freezes game time and hides the targeting, gate and player markers for a cutscene.
        /// waitBlackOut lifts the black-out half a second later.
        /// </summary>
        public void cinemaCutSceneStarted()
        {
            isCinemaPlaying = true;

            TimeManager.pause();
            MonoSingleton<TargetIndicator>.instance.activate(false);
            MonoSingleton<WayPointManager>.instance.enableGateEffects(false);

            var player = getLocalPlayer();
            if (player != null)
            {
                player.hideAllyMark();
                MonoSingleton<ForwardIndicator>.instance.activate(null);
                MonoSingleton<DestinationMarker>.instance.hideMark();
                player.cachedPlayerFx.enableComboRangeEffect(false);
            }

            StartCoroutine(waitBlackOut());
        }

        /// <summary>
        /// Resumes time only if it is still paused, then shows the target indicator, gate effects,
        /// ally mark, forward indicator and combo range again.
        /// </summary>
        public void cinemaCutSceneStopped()
        {
            isCinemaPlaying = false;

            if (TimeManager.isPaused == true)
            {
                TimeManager.resume();
            }

            MonoSingleton<TargetIndicator>.instance.activate(true);
            MonoSingleton<WayPointManager>.instance.enableGateEffects(true);

            var player = getLocalPlayer();
            if (player != null)
            {
                player.showAllyMark();
                MonoSingleton<ForwardIndicator>.instance.activate(player.cachedTransform);
                player.cachedPlayerFx.enableComboRangeEffect(true);
            }
        }

        /// <summary>
        /// A play scene's PlayManager takes precedence over the square's SquareManager. Returns
        /// null when neither exists.
        /// </summary>
        public Player getLocalPlayer()
        {
            if (MonoSingleton<PlayManager>.hasInstance())
            {
                return MonoSingleton<PlayManager>.instance.localPlayer;
            }

            if (MonoSingleton<SquareManager>.hasInstance())
            {
                return MonoSingleton<SquareManager>.instance.localPlayer;
            }

            return null;
        }

        /// <summary>
        /// True only while a MultiPlayManager exists and reports a connection.
        /// </summary>
        public bool isMultiPlaying()
        {
            if (MonoSingleton<MultiPlayManager>.hasInstance() == false)
            {
                return false;
            }

            return MonoSingleton<MultiPlayManager>.instance.isConnected;
        }

        /// <summary>
        /// False during a tutorial scene, a playing tutorial, a cinema cutscene, a dialog event or
        /// a boss encounter. pausePlay checks it too, so none of these are paused when the app goes
        /// to background.
        /// </summary>
        public bool canActivatePauseOrBackButton()
        {
            if (MonoSingleton<SceneManager>.instance.isTutorial == true
                || (MonoSingleton<TutorialManager>.hasInstance() == true && MonoSingleton<TutorialManager>.instance.isPlaying() == true) 
                || (MonoSingleton<CinemaManager>.hasInstance() == true && MonoSingleton<CinemaManager>.instance.isPlayingCutScene() == true) 
                || (MonoSingleton<DialogEventManager>.hasInstance() == true && MonoSingleton<DialogEventManager>.instance.isPlaying == true)
                || playingBossEncounter == true)
            {
                return false;
            }

            return true;
        }

        void transitState(GameState newState)
        {
            _currentLoginState = newState;
        }

        /// <summary>
        /// Sets up the just-loaded play scene. This client is master when it isn't in a connected
        /// room or when it hosts. PlayManager is initialized with the avatar from initAvatar, and
        /// the rest waits for preparePlay's callback. There the auto mode is applied, single-play
        /// modes receive their opponent data and start at once, and multiplayer stages report
        /// readiness to the room instead of starting.
        /// </summary>
        void readyPlay()
        {
            var isMaster = isMultiPlaying() == false ||
                MonoSingleton<MultiPlayManager>.instance.isHost;

            // 직업 체험은 자동스킬을 사용하지 않음.
            if (MonoSingleton<SceneManager>.instance.isJobPreview == true)
            {
                _useAutoSkill = false;
            }

            var stageType = MonoSingleton<SceneManager>.instance.currentStageType;
            // initAvatar must run first, because it also caches the total-war infos used in the
            // callback below.
            var avatar = initAvatar(stageType);

            var playManager = MonoSingleton<PlayManager>.instance;
            playManager.initialize(avatar, isMaster);
            playManager.preparePlay(() =>
            {
                setAutoMode(stageType);

                if (StageType.isMultiPlay(stageType) == false)
                {
                    if (StageType.isDual(stageType) == true)
                    {
                        (playManager.currentGameMode as DualGameMode).setPvpPlayer(_pvpUserInfo);
                    }
                    else if (StageType.isTotalWar(stageType) == true)
                    {
                        (playManager.currentGameMode as TotalWarGameMode).setUserInfos(
                                _allyTotalWarUserInfo, _enemyTotalWarUserInfo);
                    }
                    else if (StageType.isGuildTotalWar(stageType) == true)
                    {
                        (playManager.currentGameMode as GuildTotalWarGameMode).setUserInfo(_guildTotalWarUserInfo);
                    }

                    MonoSingleton<PlayManager>.instance.startPlay(_teamType);
                }
                else
                {
                    // The room prepares the match once every player's stage is ready.
                    MonoSingleton<MultiPlayManager>.instance.stageLoaded();
                }
            });
        }

        /// <summary>
        /// Acts only in a running single-play stage that allows pausing. Going to background pauses
        /// play directly. Coming back runs the HUD's gevPauseClicked handler instead of resuming
        /// play.
        /// </summary>
        void pausePlay(bool pauseState)
        {
            if (MonoSingleton<PlayManager>.hasInstance() == false)
            {
                return;
            }

            var playManager = MonoSingleton<PlayManager>.instance;
            if (playManager.isPlaying == false || playManager.isMultiPlaying == true
                    || canActivatePauseOrBackButton() == false)
            {
                return;
            }

            if (pauseState == true)
            {
                playManager.pausePlay();
            }
            else
            {
                MonoSingleton<HudController>.instance.gevPauseClicked();
            }
        }

        /// <summary>
        /// Online total-war and guild total-war stages take their user infos from SupporterManager
        /// here, for readyPlay to hand to the game mode. Job preview builds a temporary avatar from
        /// previewPlayerCode; every other stage uses the account's active avatar.
        /// </summary>
        Avatar initAvatar(StageType.Value stageType)
        {
            if (isOnline == false)
            {
                setOnlineMode(false);
            }
            else if (StageType.isTotalWar(stageType) == true)
            {
                var supporterManager = SupporterManager.instance;
                _allyTotalWarUserInfo = supporterManager.localTotalWarInfo;
                _enemyTotalWarUserInfo = supporterManager.targetTotalWarInfo;
            }
            else if (StageType.isGuildTotalWar(stageType) == true)
            {
                _guildTotalWarUserInfo = SupporterManager.instance.guildTotalWarUserInfo;
            }

            Avatar avatar = null;
            if (StageType.isJobPreview(stageType))
            {
                avatar = Pelteto.Protocol.AvatarInfo.createForJobChange(previewPlayerCode);
            }
            else
            {
                avatar = Account.instance.activeAvatar;
            }
            return avatar;
        }

        /// <summary>
        /// Auto-skill outside multiplayer raids gives full auto with movement on. Otherwise the
        /// mode is semi: movement is off during a tutorial and otherwise follows the account's
        /// per-stage setting, and a running continuous battle keeps whatever PlayManager already
        /// has. Example: auto-skill in a MultiPlayRaid still lands in the semi branch.
        /// </summary>
        void setAutoMode(StageType.Value stageType)
        {
            var playManager = MonoSingleton<PlayManager>.instance;
            var autoMode = AutoMode.Semi;
            bool isAutoMoving = false;

            if (_useAutoSkill == true && stageType != StageType.Value.MultiPlayRaid)
            {
                autoMode = AutoMode.Fully;
                isAutoMoving = true;
            }
            else
            {
                if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying())
                {
                    isAutoMoving = false;
                }
                else
                {
                    isAutoMoving = Account.instance.isUseAutoMove(stageType);
                }

                // 연속전투 겹칠 경우 자동모드 이동
                if (StageType.canPlayContinuousBattle(stageType) == true)
                {
                    if (MonoSingleton<ContinuousBattleManager>.hasInstance() 
                            && MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle())
                    {
                        isAutoMoving = playManager.isAutoMoving;
                    }
                }
            }

            playManager.setAutoMode(autoMode);
            playManager.changeAutoMoving(isAutoMoving, setOption: true, isOp: true);
        }

        /// <summary>
        /// Reads the friend's id and representative supporter before setFriendSupporter switches
        /// the account over, then fetches that friend's equipment. The callback runs whether or not
        /// the fetch succeeds; only success fills the supporter's equipment.
        /// </summary>
        void setFriendSupporterEquipment(Action callback)
        {
            var account = Account.instance;
            var friendAccountId = account.selectedFriendSupporterAccountId();
            var friendSupporterDataCode = account.friendSupporterData.info.representSupporterId;
            account.setFriendSupporter();

            // 우정포인트 장비 가져오기
            SessionManager.instance.getOtherUserSupporterEquips(friendAccountId, (uint)friendSupporterDataCode,
                (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        account.friendSupporter.setEquipmentList(value.equipments);
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Waits half a second, using WaitForSeconds and its scaled time, before lifting the
        /// black-out.
        /// </summary>
        IEnumerator waitBlackOut()
        {
            yield return new WaitForSeconds(0.5f);

            HudController.blackOut(false);
        }

        /// <summary>
        /// Handles a raid start reply. It plays the returned scene with raidUseAutoSkill, then
        /// removes the ticket count of the raid in raidTableCode from the account; with no
        /// template, no ticket is taken.
        /// </summary>
        void ackStartRaid(RequestResultCode requestResultCode, RaidStartInfo value, Action retryCallback)
        {
            if (SessionManager.isOK(requestResultCode))
            {
                GameManager.instance.playGame(value.sceneDataCode, GameManager.instance.raidUseAutoSkill);
                var template = RaidTable.instance.getTemplate(raidTableCode);
                if (template != null)
                {
                    Pelteto.Account.instance.decreaseRaidTicket(template.ticketCount);
                }
            }
            else
            {
                SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
            }
        }

        /// <summary>
        /// Only clears the hidden-stage flag.
        /// </summary>
        public void reqStartRaid()
        {
            GameManager.instance.isHiddenStage = false;
        }

        /// <summary>
        /// Gate before a start. A full equipment bag is checked before full prefixes. When either
        /// is full, a retry sends the player to the world map, and any other try offers a shortcut
        /// to the matching inventory tab; the method returns false and the callback never runs.
        /// Only when neither is full does the callback run and true come back.
        /// </summary>
        public bool checkFullInvenAndRun(Action callback)
        {
            if (Pelteto.Account.instance.isFullEquip() == true)
            {
                if (GameManager.instance.playTryType == PlayTryType.RetryStage)
                {
                    DialogMenuManager dialogManager = DialogMenuManager.instance;
                    // Only Mission and DailyDungeon retries open a world map; other stage types
                    // show nothing.
                    switch (SceneManager.instance.currentStageType)
                    {
                        case StageType.Value.Mission:
                            dialogManager.openWorldMap(StageType.Value.Mission);
                            break;
                        case StageType.Value.DailyDungeon:
                            dialogManager.openDailyDungeonsMenu();
                            dialogManager.openWorldMap(StageType.Value.DailyDungeon);
                            break;
                    }
                }
                else
                {
                    MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_full_inven_equip_prefix"), L10n.getText("txt_ui_shorcut_to_inventory"), "", (actionType) =>
                    {
                        if (actionType == MessageBoxAction.Yes)
                        {
                            DialogMenuManager.instance.openInventory(Account.instance.activeAvatar.dataCode,
                                    SupporterManager.instance.selectedNormalPartyType, InfoTabType.BagTab);
                        }
                    });
                }
                return false;
            }
            else if (Pelteto.Account.instance.isFullPrefix())
            {
                if (GameManager.instance.playTryType == PlayTryType.RetryStage)
                {
                    DialogMenuManager.instance.openWorldMap(SceneManager.instance.currentStageType);
                }
                else
                {
                    MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_full_prefix"), L10n.getText("txt_ui_shorcut_to_inventory"), "", (actionType) =>
                    {
                        if (actionType == MessageBoxAction.Yes)
                        {
                            DialogMenuManager.instance.openInventory(Account.instance.activeAvatar.dataCode,
                                    SupporterManager.instance.selectedNormalPartyType, InfoTabType.PrefixTab);
                        }
                    });
                }
                return false;
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
                return true;
            }
        }

        /// <summary>
        /// Reply handler for reqStartHiddenStage. The pet is set before the scene load is
        /// requested, and fatigue is spent afterwards from the scene's template. An
        /// expired-hidden-stage error also refreshes the avatar's hidden stage list, after the
        /// usual error action.
        /// </summary>
        void ackStartHiddenStage(RequestResultCode requestResultCode, Pelteto.Protocol.RaidStartInfo value, Action retryCallback)
        {
            if (SessionManager.isOK(requestResultCode))
            {
                Account.instance.setInGamePet(value.pet);
                GameManager.instance.playGame(value.sceneDataCode, useAutoSkillHiddenStage);
                var template = SceneTable.instance.getTemplate(value.sceneDataCode);
                if (template != null)
                {
                    useFatigue(template.enterFatigueCost);
                }
            }
            else
            {
                SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                if (requestResultCode.errorCode == PropertyTable.getUint32("code.error.expired.hidden.stage"))
                {
                    Account.instance.activeAvatar.reqHiddenStageList();
                }
            }
        }

        /// <summary>
        /// Checks fatigue locally, flags the play as a hidden stage and sends the request from the
        /// pet popup's callback. Unlike the normal starts, it sends the raid party type reduced to
        /// its last digit (12 becomes 2), and no friend supporter is offered.
        /// </summary>
        public void reqStartHiddenStage()
        {
            var template = SceneTable.instance.getTemplate(hiddenStageCode);

            if (enableFatigue(template.enterFatigueCost) == false)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_fatigue"), null);
                return;
            }

            isHiddenStage = true;
            Account account = Account.instance;
            SupporterManager supporterManager = Pelteto.SupporterManager.instance;

            ContentManager.instance.petActivePointWarningPopup(false, () =>
            {
                SessionManager.instance.startHiddenStage(account.id, account.activeAvatar.id, hiddenStageCode,
                        useAutoSkillHiddenStage, (byte)((int)supporterManager.selectedRaidPartyType % 10),
                        ackStartHiddenStage);
            });
        }

        /// <summary>
        /// Destroys every object under showWindowAvatar but keeps the holder itself.
        /// </summary>
        public void clearShowWindowAvatar()
        {
            if (null == showWindowAvatar || null == showWindowAvatar.gameObject)
            {
                return;
            }

            // ShowWindowAvatar에있는 Avatar들을 Destory 해준다.
            Transform[] childTrs = showWindowAvatar.gameObject.GetComponentsInChildren<Transform>();

            // GetComponentsInChildren returns the holder's own Transform as well, which this loop
            // skips. It leaves out inactive children, so those stay.
            for (int i = 0; i < childTrs.Length; i++)
            {
                if (childTrs[i].gameObject == showWindowAvatar.gameObject)
                {
                    continue;
                }
                Destroy(childTrs[i].gameObject);
            }
        }

        void setupCrashReporter()
        {
        }

        /// <summary>
        /// Starts the obscured-value detector with onCheatDectected as its callback. Each obscured
        /// type then gets a new key from the current tick count, cast to that type's width, so the
        /// keys change with every launch. ObscuredFloat takes an int key.
        /// </summary>
        void setupAntiCheatDetector()
        {
            ObscuredCheatingDetector.StartDetection(onCheatDectected);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.SetNewCryptoKey((byte)DateTime.Now.Ticks);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.SetNewCryptoKey((int)DateTime.Now.Ticks);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt.SetNewCryptoKey((uint)DateTime.Now.Ticks);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.SetNewCryptoKey((int)DateTime.Now.Ticks);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredULong.SetNewCryptoKey((ulong)DateTime.Now.Ticks);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort.SetNewCryptoKey((ushort)DateTime.Now.Ticks);
        }

        void onCheatDectected()
        {
        }

        void setupErrorHandler()
        {
        }

        /// <summary>
        /// Null yields 0. Players and supporters each go through their own dummy.
        /// </summary>
        public int getAvatarBaseBattlePower(Pelteto.AvatarBase avatarBase)
        {
            if (avatarBase == null)
            {
                return 0;
            }

            if (avatarBase.isPlayer == true)
            {
                return getPlayerBattlePower(avatarBase as Pelteto.Avatar);
            }
            else
            {
                return getSupporterBattlePower(avatarBase as Pelteto.Supporter);
            }
        }

        /// <summary>
        /// Enables the shared dummy Player only for the calculation and disables it afterwards, so
        /// it runs no per-frame updates between uses.
        /// </summary>
        int getPlayerBattlePower(Pelteto.Avatar avatar)
        {
            loadDummyPlayer();
            _dummyPlayer.enabled = true;
            var battlePower = setDummyPlayerAvatar(avatar).getCurrentBattlePower();
            _dummyPlayer.enabled = false;
            return battlePower;
        }

        /// <summary>
        /// Returns what compareEquipmentBattlePower gives for item in equipSlot, measured on a
        /// dummy built from the avatar.
        /// </summary>
        public int comparePlayerEquipmentBattlePower(Pelteto.Avatar avatar, EquipmentItem item, EquipSlot.Value equipSlot)
        {
            loadDummyPlayer();
            _dummyPlayer.enabled = true;
            var rtn = setDummyPlayerAvatar(avatar).compareEquipmentBattlePower(_dummyPlayer, item, equipSlot);
            _dummyPlayer.enabled = false;
            return rtn;
        }

        /// <summary>
        /// Tries the item in both ring slots and reports the better one through equipSlot; ties go
        /// to LeftRing. Example: 1200 on the left and 1250 on the right return 1250 with RightRing.
        /// </summary>
        public int comparePlayerRingBattlePower(Pelteto.Avatar avatar, EquipmentItem item, ref EquipSlot.Value equipSlot)
        {
            loadDummyPlayer();
            _dummyPlayer.enabled = true;
            int rtn = 0;
            var dummyAvatar = setDummyPlayerAvatar(avatar);
            var originalBattlePower = dummyAvatar.compareEquipmentBattlePower(_dummyPlayer, item, EquipSlot.Value.LeftRing);
            var changeBattlePower = dummyAvatar.compareEquipmentBattlePower(_dummyPlayer, item, EquipSlot.Value.RightRing);

            if (originalBattlePower >= changeBattlePower)
            {
                rtn = originalBattlePower;
                equipSlot = EquipSlot.Value.LeftRing;
            }
            else
            {
                rtn = changeBattlePower;
                equipSlot = EquipSlot.Value.RightRing;
            }
            _dummyPlayer.enabled = false;
            return rtn;
        }


        /// <summary>
        /// Supporter counterpart of getPlayerBattlePower, using the dummy NPC.
        /// </summary>
        int getSupporterBattlePower(Pelteto.Supporter supporter)
        {
            loadDummyNpc();
            _dummyNpc.enabled = true;
            var battlePower = setDummyNpcSupporter(supporter).getCurrentBattlePower();
            _dummyNpc.enabled = false;

            return battlePower;
        }

        /// <summary>
        /// Supporter counterpart of comparePlayerEquipmentBattlePower.
        /// </summary>
        public int compareNpcEquipmentBattlePower(Pelteto.Supporter supporter, EquipmentItem item, EquipSlot.Value equipSlot)
        {
            loadDummyNpc();
            _dummyNpc.enabled = true;
            var rtn = setDummyNpcSupporter(supporter).compareEquipmentBattlePower(_dummyNpc, item, equipSlot);
            _dummyNpc.enabled = false;
            return rtn;
        }

        /// <summary>
        /// Same left/right ring choice as comparePlayerRingBattlePower, measured on the dummy NPC;
        /// ties go to LeftRing.
        /// </summary>
        public int compareNpcRingBattlePower(Pelteto.Supporter supporter, EquipmentItem item, ref EquipSlot.Value equipSlot)
        {
            loadDummyNpc();
            _dummyNpc.enabled = true;
            int rtn = 0;
            var dummySupporter = setDummyNpcSupporter(supporter);
            var originalBattlePower = dummySupporter.compareEquipmentBattlePower(_dummyNpc, item, EquipSlot.Value.LeftRing);
            var changeBattlePower = dummySupporter.compareEquipmentBattlePower(_dummyNpc, item, EquipSlot.Value.RightRing);

            if (originalBattlePower >= changeBattlePower)
            {
                rtn = originalBattlePower;
                equipSlot = EquipSlot.Value.LeftRing;
            }
            else
            {
                rtn = changeBattlePower;
                equipSlot = EquipSlot.Value.RightRing;
            }
            _dummyNpc.enabled = false;
            return rtn;
        }

        /// <summary>
        /// Sort comparison for tankers. Both supporters are rebuilt one after the other on the
        /// single dummy NPC, then their stats are compared by sortTankerHP.
        /// </summary>
        public int compareTanker(Supporter lhs, Supporter rhs)
        {
            loadDummyNpc();
            _dummyNpc.enabled = true;
            var l = setDummyNpcSupporter(lhs);
            var r = setDummyNpcSupporter(rhs);
            _dummyNpc.enabled = false;
            return sortTankerHP(l, r);
        }

        /// <summary>
        /// Same rebuild as compareTanker, ranked by sortDealerAttack.
        /// </summary>
        public int compareDealer(Supporter lhs, Supporter rhs)
        {
            loadDummyNpc();
            _dummyNpc.enabled = true;
            var l = setDummyNpcSupporter(lhs);
            var r = setDummyNpcSupporter(rhs);
            _dummyNpc.enabled = false;
            return sortDealerAttack(l, r);
        }

        /// <summary>
        /// Same rebuild as compareTanker, ranked by sortHealerAttack.
        /// </summary>
        public int compareHealer(Supporter lhs, Supporter rhs)
        {
            loadDummyNpc();
            _dummyNpc.enabled = true;
            var l = setDummyNpcSupporter(lhs);
            var r = setDummyNpcSupporter(rhs);
            _dummyNpc.enabled = false;
            return sortHealerAttack(l, r);
        }

        /// <summary>
        /// Subtracting lhs from rhs gives descending order. Example: lhs with 500 HP against rhs
        /// with 800 returns 300, so lhs sorts after rhs. Equal HP falls back to defense, also
        /// descending.
        /// </summary>
        int sortTankerHP(Supporter lhs, Supporter rhs)
        {
            int result = rhs.avatarStats.maxHp - lhs.avatarStats.maxHp;
            if (result == 0)
            {
                return sortTankerDefence(lhs, rhs);
            }
            return result;
        }

        int sortTankerDefence(Supporter lhs, Supporter rhs)
        {
            int result = rhs.avatarStats.defense - lhs.avatarStats.defense;
            return result;
        }

        /// <summary>
        /// Each side's attack is the larger of physical and magic AP; physical 300 with magic 450
        /// counts as 450. Higher attack sorts first, and ties go to max HP.
        /// </summary>
        int sortDealerAttack(Supporter lhs, Supporter rhs)
        {
            int lAP = (lhs.avatarStats.physicalAp > lhs.avatarStats.magicAp) ? lhs.avatarStats.physicalAp : lhs.avatarStats.magicAp;
            int rAP = (rhs.avatarStats.physicalAp > rhs.avatarStats.magicAp) ? rhs.avatarStats.physicalAp : rhs.avatarStats.magicAp;

            int result = rAP - lAP;
            if (result == 0)
            {
                return sortDealerHP(lhs, rhs);
            }
            return result;
        }

        int sortDealerHP(Supporter lhs, Supporter rhs)
        {
            int result = rhs.avatarStats.maxHp - lhs.avatarStats.maxHp;
            return result;
        }

        /// <summary>
        /// Healers rank by magic AP alone, descending, then by max HP.
        /// </summary>
        int sortHealerAttack(Supporter lhs, Supporter rhs)
        {
            int result = rhs.avatarStats.magicAp - lhs.avatarStats.magicAp;
            if (result == 0)
            {
                return sortHealerHP(lhs, rhs);
            }
            return result;
        }

        int sortHealerHP(Supporter lhs, Supporter rhs)
        {
            int result = rhs.avatarStats.maxHp - lhs.avatarStats.maxHp;
            return result;
        }
        /// <summary>
        /// Builds a new Avatar from the given one, loads it into the dummy Player and recomputes
        /// its stats through that dummy. The new Avatar is what callers measure.
        /// </summary>
        private Pelteto.Avatar setDummyPlayerAvatar(Pelteto.Avatar avatar)
        {
            var dummyAvatar = new Pelteto.Avatar(avatar);
            _dummyPlayer.initializeForBattlePower(dummyAvatar);
            dummyAvatar.updateStats(_dummyPlayer, true, false);
            return dummyAvatar;
        }

        /// <summary>
        /// Same as setDummyPlayerAvatar, but for a supporter on the dummy NPC, initialized from its
        /// data code.
        /// </summary>
        private Supporter setDummyNpcSupporter(Supporter supporter)
        {
            var dummySupporter = new Supporter(supporter);
            _dummyNpc.initializeForBattlePower(dummySupporter.dataCode);
            dummySupporter.updateStats(_dummyNpc, true, false);
            return dummySupporter;
        }

        /// <summary>
        /// Created once from the resource prefab as a child of this persistent object, then reused.
        /// It starts disabled.
        /// </summary>
        void loadDummyPlayer()
        {
            if (_dummyPlayer != null)
            {
                return;
            }

            var prefab = ResourceManager.instance.loadDummyPlayerPrefab();

            var effectObject = Unity.instantiate(prefab, this.transform);
            _dummyPlayer = effectObject.GetComponent<Player>();
            _dummyPlayer.enabled = false;
        }

        /// <summary>
        /// Same lazy, one-time creation for the dummy NPC.
        /// </summary>
        void loadDummyNpc()
        {
            if (_dummyNpc != null)
            {
                return;
            }

            var prefab = ResourceManager.instance.loadDummyNpcPrefab();

            var effectObject = Unity.instantiate(prefab, this.transform);
            _dummyNpc = effectObject.GetComponent<Npc>();
            _dummyNpc.enabled = false;
        }

        // In the room: the match's stage is loaded (a PvP match names none: the arena of code.scene.pvp); the room then
        // sends prepare and start.
        public virtual void multiPlayLoggedIn(uint gameRoomId)
        {
            DataCode.Value sceneCode = MonoSingleton<MultiPlayManager>.instance.sceneCode;
            if (!DataCode.isValid(sceneCode))
            {
                sceneCode = (DataCode.Value)PropertyTable.getUint32("code.scene.pvp");
            }
            MonoSingleton<SceneManager>.instance.loadPlayScene(sceneCode, MonoSingleton<MultiPlayManager>.instance.stageType);
        }

        /// <summary>
        /// Collects account buffs meant for every avatar (asAvatarId 0) or for the active one. Each
        /// enabled game event of type Buff is then turned into a BuffInfo with its code and time
        /// window. Returns null, not an empty list, when nothing qualifies.
        /// </summary>
        public List<BuffInfo> getBuffList()
        {
            _buffInfoList.Clear();

            List<BuffInfo> accountBuffInfo = Account.instance.buffList;

            for (int i = 0, size = accountBuffInfo.Count; i < size; ++i)
            {
                if (accountBuffInfo[i].asAvatarId != 0 &&
                    accountBuffInfo[i].asAvatarId != Account.instance.activeAvatar.id)
                {
                    continue;
                }
                _buffInfoList.Add(accountBuffInfo[i]);
            }

            List<GameEvent> buffList = Account.instance.gameEventInfoList;
            for (int i = 0, size = buffList.Count; i < size; i++)
            {
                GameEvent gameEvent = buffList[i];
                if (gameEvent.getType != GameEventType.Buff)
                {
                    continue;
                }

                if (gameEvent.isEnabled() == false)
                {
                    continue;
                }

                // Game-event buffs get no avatar id, so they always apply to the active avatar.
                BuffInfo buffInfo = new BuffInfo();
                buffInfo.buffCode = (int)gameEvent.buffDataCode;
                buffInfo.startTime = gameEvent.getStartTime;
                buffInfo.endTime = gameEvent.getEndTime;
                _buffInfoList.Add(buffInfo);
            }

            if (_buffInfoList.Count <= 0)
            {
                return null;
            }
            return _buffInfoList;
        }

        /// <summary>
        /// Only the first entry of the given type in limitedContents decides. An entry with neither
        /// an open nor a close time returns false. So does one opened before now and not yet
        /// closed, or one with no close time. Any other entry returns true. Example with open 10:00
        /// and close 12:00 UTC: 11:00 gives false, while 09:00 or 13:00 gives true. With no entry
        /// of that type the answer is false.
        /// </summary>
        public bool isLimitedContents(LimitedContentsType contentType)
        {
            DateTime serverNow = TimeManager.serverTimeUTC;

            for (int i = 0; i < limitedContents.Count; i++)
            {
                LimitedContents info = limitedContents[i];

                if (info.getType != contentType)
                {
                    continue;
                }

                // 유효성 체크
                if (info.openTime == DateTime.MinValue && info.closeTime == DateTime.MinValue)
                {
                    return false;
                }

                if (info.openTimeUTC < serverNow)
                {
                    if (DateTime.MinValue == info.closeTimeUTC || 
                        info.closeTimeUTC > serverNow)
                    {
                        return false;
                    }
                }

                // 동작중인 상태
                return true;
            }

            // 기본은 서비스되는 형식
            return false;
        }

        /// <summary>
        /// PvP quest targets map to Pvp and raid wins map to Raid; any other target is never
        /// limited.
        /// </summary>
        public bool isLimitedContents(QuestTargetType targetType)
        {
            if (targetType == QuestTargetType.PvPCompleteCount || targetType == QuestTargetType.PvPWinPointCount)
            {
                if (isLimitedContents(LimitedContentsType.Pvp) == true)
                {
                    return true;
                }
            }
            if (targetType == QuestTargetType.RaidWinCount)
            {
                if (isLimitedContents(LimitedContentsType.Raid) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The PvP menu, raid menu and total war lobby map to their content types; other sub types
        /// return false.
        /// </summary>
        public bool isLimitedContents(SceneSubType sceneSubType)
        {
            if (sceneSubType == SceneSubType.PvPMenu && isLimitedContents(LimitedContentsType.Pvp) == true)
            {
                return true;
            }
            if (sceneSubType == SceneSubType.RaidMenu && isLimitedContents(LimitedContentsType.Raid) == true)
            {
                return true;
            }
            if (sceneSubType == SceneSubType.TotalWarLobby && isLimitedContents(LimitedContentsType.TotalWar) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the quests whose target type is not limited; an empty list gives 0.
        /// </summary>
        public int getLimitedContentsFilteredCount(List<QuestInfo> list)
        {
            int result = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (isLimitedContents((QuestTargetType)(list[i].targetType)) == true)
                {
                    continue;
                }
                result++;
            }
            return result;
        }

        /// <summary>
        /// Among entries of this type whose openTime is before the device's local DateTime.Now,
        /// takes the one opened latest and returns its version. Returns 1 when none has opened.
        /// Unlike isLimitedContents, it compares openTime with local time rather than openTimeUTC
        /// with server time.
        /// </summary>
        public short getLimitedContentsVersion(LimitedContentsType targetType)
        {
            LimitedContents version = null;
            for (int i = 0; i < limitedContents.Count; i++)
            {
                if (targetType == limitedContents[i].getType && limitedContents[i].openTime < DateTime.Now)
                {
                    if (version == null || version.openTime < limitedContents[i].openTime)
                    {
                        version = limitedContents[i];
                    }
                }
            }

            if (version == null)
            {
                return 1;
            }
            return version.version;
        }

        /// <summary>
        /// Throttled: returns without a request while fewer than limitContentsRefreshTerm seconds
        /// have passed since the last success. Example: with a term of 300 and the last success 120
        /// s ago, the call is skipped.
        /// </summary>
        public void reqLimitedContents()
        {
            TimeSpan gap = (TimeManager.serverTime - lastLimitedContentsUpdateTime);
            if (PropertyTable.limitContentsRefreshTerm > gap.TotalSeconds)
            {
                return;
            }
            
            SessionManager.instance.getLimitedContents(
                (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        lastLimitedContentsUpdateTime = TimeManager.serverTime;
                        // The list is replaced, not merged, so content the server no longer
                        // reports drops out.
                        limitedContents.Clear();
                        limitedContents.AddRange(value.list);
                    }
                    else
                    {
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                });
        }

        /// <summary>
        /// If the UIRoot above the camera for layer 30 lets Four33Quit.show handle quitting,
        /// nothing else happens. Otherwise a yes/no box asks first and quits on Yes, using the
        /// common message box when none is given. With no message box at all, the app quits at
        /// once.
        /// </summary>
        public static void queryAndQuitApplication(DialogMessageBox messageBox = null)
        {
            Camera camera = NGUITools.FindCameraForLayer(30);
            if (null != camera) 
            {
                UIRoot root = camera.GetComponentInParent<UIRoot>();
                if (null != root && Four33Quit.show(root))
                {
                    return;
                }
            }
                
            if (messageBox == null)
            {
                messageBox = CommonMessageBox.instance.messageBox;
            }

            if (messageBox != null)
            {
                messageBox.showYesNo(L10n.getText("txt_msg_do_you_want_to_quit"), (value) =>
                {
                    if (value == MessageBoxAction.Yes)
                    {
                        quitApplication();
                    }
                });
            }
            else
            {
                quitApplication();
            }
        }

        public static void quitApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// Tears the game down and restarts from scene 0. Queued main-thread work is dropped and
        /// paused time is resumed. Audio, data tables, atlases, ResourceManager, AssetUpdater and
        /// this manager go next. Then every active GameObject is walked: root objects are destroyed
        /// and nested ones only deactivated. UnityFacebookSDKPlugin, IAPUtil and the MasterAudio
        /// object are skipped in that loop, and the audio object is destroyed separately
        /// afterwards.
        /// </summary>
        public static void resetApplication()
        {
            MainThreadManager.Reset();

            if (TimeManager.isPaused)
            {
                TimeManager.resume();
            }

            // NOTE. Audio는 DestroyImmediate가 아닌 Destroy로...
            AudioManager.reset();
            Singleton<DataTableLoader>.instance.unloadAll();

            ResourceManager.unloadNguiAtlases();
            MonoSingleton<ResourceManager>.destroy();

            AssetUpdater.destroy();

            MonoSingleton<GameManager>.destroy();

            var audioInstance = DarkTonic.MasterAudio.MasterAudio.SafeInstance;
            GameObject audioManager = null;
            if (audioInstance != null)
            {
                audioManager = audioInstance.gameObject;
            }

            // FindObjectsOfType returns only active objects, so only those are visited here.
            var objects = GameObject.FindObjectsOfType<GameObject>();
            for (int i = 0, size = objects.Length; i < size; ++i)
            {
                var obj = objects[i];

                if (obj.name == "UnityFacebookSDKPlugin")
                {
                    continue;
                }
                if (obj.name == "IAPUtil")
                {
                    continue;
                }
                if (obj == audioManager)
                {
                    continue;
                }

                // 최상위 파괴 대상에서만 삭제하도록.
                if (obj.transform.parent == null)
                {
                    Destroy(obj);
                }
                else
                {
                    // Children are only deactivated, since destroying their root object removes
                    // them as well.
                    if (obj.activeInHierarchy == true)
                    {
                        obj.SetActive(false);
                    }
                }
            }

            if (audioManager != null)
            {
                Destroy(audioManager);
            }

            // Account, settings and supporter singletons are dropped only after the object sweep,
            // right before scene 0 loads.
            Account.destroy();
            AccountSettingManager.destroy();
            SupporterManager.destroy();

            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
        /// <summary>
        /// Android only. Reads the app's first signing certificate through the Java bridge, hashes
        /// it with SHA-1 and returns the hash as uppercase hex without separators; BitConverter's
        /// "AB-01" becomes "AB01".
        /// </summary>
        public static string getSignature()
        {
            byte[] signature;
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var pManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            var pName = currentActivity.Call<AndroidJavaObject>("getPackageName");
            var pInfo = pManager.Call<AndroidJavaObject>("getPackageInfo", pName, 64); //PackageManage.GET_SIGNATURE = 64; 
            var signatures = pInfo.Get<AndroidJavaObject[]>("signatures");
            signature = signatures[0].Call<byte[]>("toByteArray");
            byte[] hash;
            System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            hash = sha1.ComputeHash(signature);

            return System.BitConverter.ToString(hash).Replace("-", string.Empty);
        }
        /// <summary>
        /// In the editor it shows a fixed message whose OK quits the app, and it returns true at
        /// once without waiting for the box. In a player build it returns false.
        /// </summary>
        public static bool isConnectToLiveOnEditor()
        {
            if (Application.isEditor) 
            {
                MonoSingleton<CommonMessageBox>.instance.showOk("에디터에서 라이브 접속은 금지 행위입니다.\n게임을 종료합니다." , (MessageBoxAction actionType) =>
                {
                    GameManager.quitApplication();
                });

                return true;
            }

            return false;
        }
    }
}
