using System.Collections.Generic;
using Pelteto.Multi;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The rules of one kind of stage, made by PlayManager for the stage type it plays.
    /// </summary>
    public class GameMode
    {
        protected PlayManager _playManager;
        protected int _currentRoundIndex;

        public bool isWaveSet { get; private set; }

        public GameMode(PlayManager playManager)
        {
            _playManager = playManager;
        }

        static public GameMode create(StageType.Value stageType, PlayManager playManager)
        {
            if (StageType.isDuals(stageType))
            {
                return new DualGameMode(playManager);
            }
            if (StageType.isTotalWar(stageType))
            {
                return new TotalWarGameMode(playManager);
            }
            if (StageType.isGuildTotalWar(stageType))
            {
                return new GuildTotalWarGameMode(playManager);
            }
            return new GameMode(playManager);
        }

        float _startTime;
        List<BaseEntity> _fighters = new List<BaseEntity>();

        public int clearTime { get { return Mathf.CeilToInt(Time.time - _startTime); } }

        public virtual void started()
        {
            _startTime = Time.time;
            // The tutorial stage steps through its tutorial from the start.
            if (MonoSingleton<SceneManager>.instance.isTutorial)
            {
                var tutorial = MonoSingleton<TutorialManager>.instance;
                tutorial.initializeForStage();
                tutorial.playStarted();
            }
            if (_playManager.isMultiPlaying && MonoSingleton<SceneManager>.instance.isMultiPlayRaid)
            {
                spawnRaidParty();
            }
        }

        /// <summary>
        /// A multiplayer raid: the party's other raiders stand on the hall's other spawn points beside the local player,
        /// run by the host as bots.
        /// </summary>
        void spawnRaidParty()
        {
            var multiPlay = MonoSingleton<MultiPlayManager>.instance;
            var points = PlayerSpawnPoints.instance.GetComponentsInChildren<PlayerSpawnPoint>();
            int index = 0;
            foreach (var userInfo in multiPlay.otherUserInfos)
            {
                var avatar = new Avatar(userInfo);
                var raider = MonoSingleton<ResourceManager>.instance.loadPlayer(avatar);
                raider.initialize(EntityType.Value.Player, null);
                raider.setAvatar(avatar);
                raider.setPosition(points[++index % points.Length].getSpawnPosition());
                _playManager.addNamedEntity(raider);
                raider.spawned();
                multiPlay.botSpawned(raider);
            }
        }

        /// <summary>
        /// Once a frame while playing: every living character fights its nearest foe; the local
        /// player's death fails the stage; a completed wave launches the next, and the last one
        /// completed clears the stage.
        /// </summary>
        public virtual void tick()
        {
            _fighters.AddRange(_playManager.entities.Values);
            for (int i = 0; i < _fighters.Count; ++i)
            {
                var character = _fighters[i] as BaseCharacter;
                if (character != null && character.isSpawned() && !character.isDead())
                {
                    fight(character);
                }
            }
            _fighters.Clear();

            var player = _playManager.localPlayer;
            if (player != null && player.isDead())
            {
                _playManager.finish(false);
                return;
            }
            if (!WaveManager.hasInstance())
            {
                return;
            }
            Wave wave = WaveManager.instance.currentWave;
            if (wave == null || !wave.isCompleted)
            {
                return;
            }
            Wave next = wave.isLastWave ? null : nextWave();
            if (next != null)
            {
                next.launch();
            }
            else
            {
                _playManager.finish(true);
            }
        }

        // The first active wave of the level config not launched yet.
        static Wave nextWave()
        {
            foreach (var wave in WaveManager.waves.Values)
            {
                if (!wave.isLaunched && wave.gameObject.activeInHierarchy)
                {
                    return wave;
                }
            }
            return null;
        }

        /// <summary>
        /// The nearest living foe within the character's seek distance: a player seeks the whole
        /// stage, and moves to it when auto moving; an npc seeks as far as its table says.
        /// </summary>
        void fight(BaseCharacter character)
        {
            var skill = character.cachedCharacterSkill;
            var movement = character.cachedCharacterMovement;
            if (skill == null)
            {
                return;
            }
            var npc = character as Npc;
            float seek = npc != null ? npc.npcTemplate.entry.max_seek_distance : float.MaxValue;
            BaseEntity target = null;
            float nearest = seek;
            foreach (var entity in _playManager.entities.Values)
            {
                // A pet's collider is off once spawned: nothing hits it.
                if (!entity.isSpawned() || entity.isDead() || entity.isPet || !character.isHostileTo(entity))
                {
                    continue;
                }
                float distance = (character.cachedTransform.position - entity.cachedTransform.position).magnitude;
                if (distance <= nearest)
                {
                    nearest = distance;
                    target = entity;
                }
            }
            skill.syncSkillTarget(target);
            if (target == null)
            {
                return;
            }
            // Full auto mode (auto skill paid): the local player also casts his skills in the saved order.
            if (character == _playManager.localPlayer && _playManager.autoMode == AutoMode.Fully && _playManager.localPlayer.cachedPlayerSkill.castAutoSkill())
            {
                return;
            }
            float reach = skill.attackReach + (movement != null ? movement.stoppingDistance : 0f);
            if (nearest <= reach)
            {
                skill.attack(target);
            }
            else if (movement != null && (npc != null || _playManager.isAutoMoving))
            {
                movement.follow(target.cachedTransform);
            }
        }

        /// <summary>
        /// The clear rank of the play time, by the stage's time limits.
        /// </summary>
        public static ClearRank getClearRank(SceneTemplate template, int seconds)
        {
            var entry = template.entry;
            if (seconds <= entry.clear_time_rank_sss) return ClearRank.SSS;
            if (seconds <= entry.clear_time_rank_ss) return ClearRank.SS;
            if (seconds <= entry.clear_time_rank_s) return ClearRank.S;
            if (seconds <= entry.clear_time_rank_a) return ClearRank.A;
            if (seconds <= entry.clear_time_rank_b) return ClearRank.B;
            return ClearRank.C;
        }

        /// <summary>
        /// Sends the clear to the server; its reward goes into the account, and the result menu
        /// shows it.
        /// </summary>
        public virtual void stageCleared()
        {
            var sceneManager = MonoSingleton<SceneManager>.instance;
            if (sceneManager.isTutorial)
            {
                MonoSingleton<TutorialManager>.instance.playFinished();
                return;
            }
            // The job preview's practice ends with nothing to report; the player leaves by the HUD.
            if (sceneManager.isJobPreview)
            {
                return;
            }
            if (sceneManager.currentStageType == StageType.Value.Tower)
            {
                towerCleared();
                return;
            }
            if (sceneManager.isMultiPlayRaid)
            {
                raidCleared();
                return;
            }
            DataCode.Value sceneCode = sceneManager.currentSceneCode;
            int seconds = clearTime;
            ClearRank rank = getClearRank(sceneManager.currentSceneTemplate, seconds);
            var account = Account.instance;
            var avatar = account.activeAvatar;
            MonoSingleton<SessionManager>.instance.clearStage(account.id, avatar.id, sceneCode, rank, seconds, (requestResultCode, result, retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                account.increaseGold(result.reward.gold);
                avatar.syncPrevExp();
                avatar.initExp(avatar.currentExperience + result.reward.total_exp);

                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("ClearResultMenu");
                ClearResultMenu menu = Unity.instantiate(prefab, MonoSingleton<HudController>.instance.transform).GetComponent<ClearResultMenu>();
                menu.storeLevel();
                if (sceneManager.currentStageType == StageType.Value.DailyDungeon)
                {
                    menu.updateRewardDailyDungeon(result.reward, sceneCode);
                }
                else if (avatar.expeditionKey != 0)
                {
                    // An expedition event's battle: its result returns to the expedition menu.
                    menu.updateRewardExpedition(result.reward, rank, seconds);
                }
                else
                {
                    // A hidden stage the clear opened joins the avatar's list, and the result offers it.
                    bool openedHiddenStage = avatar.checkAndAddHiddenStage(result.reward, sceneCode);
                    if (sceneManager.currentStageType == StageType.Value.ExpeditionBattle)
                    {
                        avatar.removeWonHiddenStage(sceneCode);
                    }
                    menu.updateRewardNormal(result.reward, SceneCode.getDifficulty(sceneCode), rank, seconds, openedHiddenStage, sceneCode);
                }
                menu.play();
            });
        }

        /// <summary>
        /// A tower floor: the server records it and the result menu shows the floor cleared.
        /// </summary>
        void towerCleared()
        {
            var account = Account.instance;
            MonoSingleton<SessionManager>.instance.clearTower(account.id, account.activeAvatar.id, MonoSingleton<GameManager>.instance.currentTowerCode, clearTime, (requestResultCode, result, retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                account.clearedTowersManager.addClearFloor(result.towerDataCode);
                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("ClearResultMenu");
                ClearResultMenu menu = Unity.instantiate(prefab, MonoSingleton<HudController>.instance.transform).GetComponent<ClearResultMenu>();
                menu.updateRewardTower(result);
                menu.play();
            });
        }

        /// <summary>
        /// A multiplayer raid won: the room gives the player's share, and the result menu shows it.
        /// </summary>
        void raidCleared()
        {
            MonoSingleton<MultiPlayManager>.instance.raidFinished(reward =>
            {
                var avatar = Account.instance.activeAvatar;
                Account.instance.increaseRaidCoin(reward.coin);
                avatar.syncPrevExp();
                avatar.initExp(avatar.currentExperience + reward.addExp);
                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("ClearResultMenu");
                ClearResultMenu menu = Unity.instantiate(prefab, MonoSingleton<HudController>.instance.transform).GetComponent<ClearResultMenu>();
                menu.storeLevel();
                menu.updateRewardMultiPlayRaid(reward);
                menu.play();
            });
        }

        /// <summary>
        /// A multiplayer raid lost: the room closes with nothing given, and the player goes back to the raid screen.
        /// </summary>
        void raidFailed()
        {
            MonoSingleton<MultiPlayManager>.instance.raidFailed(() =>
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_raid_failed"), (action) =>
                {
                    _playManager.quit(SceneType.Lobby, SceneSubType.RaidMenu);
                });
            });
        }

        /// <summary>
        /// The local player died: the stage is lost and the player goes back to the world map (a raid's to the raid screen).
        /// </summary>
        public virtual void stageFailed()
        {
            if (MonoSingleton<SceneManager>.instance.isMultiPlayRaid)
            {
                raidFailed();
                return;
            }
            // A tutorial stage lost gives the lent party back before the player leaves.
            if (MonoSingleton<SceneManager>.instance.isTutorial)
            {
                MonoSingleton<TutorialManager>.instance.setTemporaryPartyForBasicTutorial(false);
            }
            MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_stage_failed"), (action) =>
            {
                _playManager.quit(SceneType.Lobby, SceneSubType.WorldMapMenu);
            });
        }

        public int getCurrentRoundIndex()
        {
            return _currentRoundIndex;
        }

        /// <summary>
        /// Called by WaveManager once the level's waves are registered; the waves then spawn what
        /// the stage table gives them.
        /// </summary>
        public virtual void setWaveWithTable()
        {
            isWaveSet = true;
        }

        public float getAllyRemainedHpRate()
        {
            return getRemainedHpRate(true);
        }

        public float getEnemyRemainedHpRate()
        {
            return getRemainedHpRate(false);
        }

        // Remaining HP over maximum HP of every living character on one side.
        float getRemainedHpRate(bool ally)
        {
            float hp = 0f;
            float maxHp = 0f;
            foreach (var entity in _playManager.entities.Values)
            {
                var character = entity as BaseCharacter;
                if (character == null || character.isAlly != ally || entity.isPet)
                {
                    continue;
                }
                maxHp += character.avatarStats.maxHp;
                if (!character.isDead())
                {
                    hp += character.avatarStats.currentHp;
                }
            }
            return maxHp <= 0f ? 0f : Mathf.Clamp01(hp / maxHp);
        }
    }
}
