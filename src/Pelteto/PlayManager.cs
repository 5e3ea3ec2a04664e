using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Runs one stage battle: keeps every entity by its id, the local player and the game mode of
    /// the stage, and the play state (prepared, playing, paused, finished).
    /// </summary>
    public class PlayManager : MonoSingleton<PlayManager>
    {
        readonly Dictionary<uint, BaseEntity> _entities = new Dictionary<uint, BaseEntity>();
        readonly Dictionary<uint, Player> _players = new Dictionary<uint, Player>();

        public Dictionary<uint, BaseEntity> entities { get { return _entities; } }
        public Dictionary<uint, Player> players { get { return _players; } }
        public Player localPlayer { get; private set; }
        public Avatar avatar { get; private set; }
        public GameMode currentGameMode { get; private set; }
        public bool isMaster { get; private set; }
        public bool isInitialized { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isFinished { get; private set; }
        public bool isPaused { get; private set; }
        public AutoMode autoMode { get; private set; }
        public bool isAutoMoving { get; private set; }
        public TeamType teamType { get; private set; }

        public bool isMultiPlaying
        {
            get { return MonoSingleton<GameManager>.instance.isMultiPlaying(); }
        }

        public void initialize(Avatar avatar, bool isMaster)
        {
            this.avatar = avatar;
            this.isMaster = isMaster;
            currentGameMode = GameMode.create(MonoSingleton<SceneManager>.instance.currentStageType, this);
            // Each battle's damage meter counts from zero.
            Singleton<DamageMeterManager>.destroy();
            isInitialized = true;
        }

        /// <summary>
        /// Waits until the level's waves are set up, then hands over to the caller, which starts
        /// play (or waits for the multiplayer match).
        /// </summary>
        public void preparePlay(Action onPrepared)
        {
            StartCoroutine(waitPrepared(onPrepared));
        }

        IEnumerator waitPrepared(Action onPrepared)
        {
            while (WaveManager.hasInstance() && !currentGameMode.isWaveSet)
            {
                yield return null;
            }
            if (onPrepared != null)
            {
                onPrepared();
            }
        }

        public Player spawnLocalPlayerForMultiPlay(TeamType teamType)
        {
            this.teamType = teamType;
            return spawnLocalPlayer();
        }

        public void startPlay(TeamType teamType)
        {
            this.teamType = teamType;
            // The tutorial stage is fought with the tutorial's party, lent before the player comes in.
            if (MonoSingleton<SceneManager>.instance.isTutorial)
            {
                MonoSingleton<TutorialManager>.instance.setTemporaryPartyForBasicTutorial(true, (TutorialManager.BasicTutorialSupporterType)PropertyTable.getUint32("type.tutorial.supporters"));
            }
            // A total war is fought by the two accounts' supporter teams alone.
            if (localPlayer == null && MonoSingleton<SceneManager>.instance.currentStageType != StageType.Value.TotalWar)
            {
                spawnLocalPlayer();
            }
            isFinished = false;
            isPlaying = true;
            continuePlay();
            setControls(localPlayer != null);
            currentGameMode.started();
        }

        /// <summary>
        /// The local player is moved by the stage's touches: a touch or a press on the ground walks him there, a quick
        /// tap evades toward it (in the tutorial stage as its controller passes them on).
        /// </summary>
        void setControls(bool on)
        {
            var input = MonoSingleton<InputManager>.instance;
            var tutorial = MonoSingleton<SceneManager>.instance.isTutorial && MonoSingleton<TutorialController>.hasInstance() ? MonoSingleton<TutorialController>.instance : null;
            if (tutorial != null)
            {
                tutorial.eventTouch -= onTouch;
                tutorial.eventEvade -= onEvade;
                tutorial.eventMoveByTouch -= onMoveByTouch;
            }
            else
            {
                input.eventTouch -= onTouch;
                input.eventEvade -= onEvade;
                input.eventMoveByTouch -= onMoveByTouch;
            }
            input.eventMoveByPress -= onMoveByPress;
            if (on)
            {
                if (tutorial != null)
                {
                    tutorial.eventTouch += onTouch;
                    tutorial.eventEvade += onEvade;
                    tutorial.eventMoveByTouch += onMoveByTouch;
                }
                else
                {
                    input.eventTouch += onTouch;
                    input.eventEvade += onEvade;
                    input.eventMoveByTouch += onMoveByTouch;
                }
                input.eventMoveByPress += onMoveByPress;
            }
            input.setEventHandlers(on);
        }

        // A touch on the ground is left to tap-to-move.
        bool onTouch(Vector3 position)
        {
            return false;
        }

        void onMoveByTouch(Transform target, Vector3 hitPosition)
        {
            onMoveByPress(hitPosition);
        }

        void onMoveByPress(Vector3 hitPosition)
        {
            if (localPlayer != null && !localPlayer.isDead() && localPlayer.cachedCharacterMovement != null)
            {
                localPlayer.cachedCharacterMovement.moveTo(hitPosition);
            }
        }

        void onEvade(Vector3 position)
        {
            if (localPlayer != null && !localPlayer.isDead() && localPlayer.cachedCharacterMovement != null)
            {
                localPlayer.cachedCharacterMovement.evade(position);
            }
        }

        /// <summary>
        /// The stage's rules run once a frame while it is played.
        /// </summary>
        void Update()
        {
            if (isPlaying && !isFinished && !isPaused)
            {
                currentGameMode.tick();
            }
        }

        /// <summary>
        /// The game mode ended the stage: play stops and the mode shows its result.
        /// </summary>
        public void finish(bool isCleared)
        {
            isPlaying = false;
            isFinished = true;
            setControls(false);
            foreach (var entity in _entities.Values)
            {
                var character = entity as BaseCharacter;
                if (character != null && character.cachedCharacterMovement != null)
                {
                    character.cachedCharacterMovement.stop();
                }
            }
            if (isCleared)
            {
                currentGameMode.stageCleared();
            }
            else
            {
                currentGameMode.stageFailed();
            }
        }

        Player spawnLocalPlayer()
        {
            var player = MonoSingleton<ResourceManager>.instance.loadPlayer(avatar);
            player.initialize(EntityType.Value.Player, null);
            player.setAvatar(avatar);
            if (player.cachedCharacterEquipment != null)
            {
                player.cachedCharacterEquipment.equipWeapons(avatar);
            }

            var spawnPoint = PlayerSpawnPoints.hasInstance() ? PlayerSpawnPoints.instance.defaultSpawnPoint : null;
            if (spawnPoint != null)
            {
                player.setPosition(spawnPoint.getSpawnPosition());
            }

            localPlayer = player;
            addNamedEntity(player);
            player.spawned();
            // The job preview plays the previewed job alone.
            if (!MonoSingleton<SceneManager>.instance.isJobPreview)
            {
                spawnSupporters(player);
                spawnPet(player);
            }
            return player;
        }

        /// <summary>
        /// The selected normal party's main and sub supporters fight beside the player, from their npc
        /// models.
        /// </summary>
        void spawnSupporters(Player player)
        {
            SupporterManager supporterManager = Singleton<SupporterManager>.instance;
            Supporter[] members = { supporterManager.mainSupporter, supporterManager.subSupporter };
            for (int i = 0; i < members.Length; i++)
            {
                if (members[i] == null)
                {
                    continue;
                }
                Npc npc = Instantiate(MonoSingleton<ResourceManager>.instance.loadNpcPrefab(members[i].dataCode)).GetComponent<Npc>();
                npc.initialize(members[i].dataCode, members[i].currentLevel, EntityType.Value.Supporter, player);
                npc.setPosition(player.cachedTransform.position);
                addNamedEntity(npc);
                npc.spawned();
                player.supporterFormation.add(npc);
            }
        }

        /// <summary>
        /// The main pet the stage's start took into battle (Account.setInGamePet) follows the player, from its own model.
        /// </summary>
        void spawnPet(Player player)
        {
            PetData petData = Account.instance.ingameMainPet;
            if (petData == null)
            {
                return;
            }
            PetEntity pet = Instantiate(MonoSingleton<ResourceManager>.instance.loadNpcPrefab(petData.getNpcCode())).GetComponent<PetEntity>();
            pet.initialize(petData, player);
            pet.setPosition(player.cachedTransform.position);
            addNamedEntity(pet);
            pet.spawned();
            pet.cachedCharacterMovement.follow(player.cachedTransform);
        }

        public void pausePlay()
        {
            if (isPaused)
            {
                return;
            }
            isPaused = true;
            TimeManager.pause();
        }

        public void continuePlay()
        {
            if (!isPaused)
            {
                return;
            }
            isPaused = false;
            TimeManager.resume();
        }

        public void setAutoMode(AutoMode mode)
        {
            autoMode = mode;
        }

        /// <summary>
        /// setOption also keeps the choice in the account settings for the stage type; isOp marks
        /// a change made by the game rather than by the player.
        /// </summary>
        public void changeAutoMoving(bool isAutoMoving, bool setOption, bool isOp)
        {
            this.isAutoMoving = isAutoMoving;
            if (setOption && !isOp)
            {
                Account.instance.saveAutoMove(MonoSingleton<SceneManager>.instance.currentStageType, isAutoMoving);
            }
        }

        public void addNamedEntity(BaseEntity entity)
        {
            _entities[entity.entityInfo.entityId] = entity;
            var player = entity as Player;
            if (player != null)
            {
                _players[entity.entityInfo.entityId] = player;
            }
        }

        public BaseEntity getEntity(EntityInfo entityInfo)
        {
            BaseEntity entity;
            if (entityInfo == null || !_entities.TryGetValue(entityInfo.entityId, out entity))
            {
                return null;
            }
            return entity;
        }

        public void despawn(BaseEntity entity)
        {
            _entities.Remove(entity.entityInfo.entityId);
            _players.Remove(entity.entityInfo.entityId);
            if (entity == localPlayer)
            {
                localPlayer = null;
            }
            entity.despawned();
        }

        public void reviveCharacter(EntityInfo entityInfo, float hpRate)
        {
            var character = getEntity(entityInfo) as BaseCharacter;
            if (character != null && character.isDead())
            {
                character.revived(hpRate);
            }
        }

        public void quit()
        {
            quit(SceneType.Lobby, SceneSubType.None);
        }

        /// <summary>
        /// Ends the battle and goes to the given scene, opening the sub menu there.
        /// </summary>
        public void quit(SceneType sceneType, SceneSubType subType)
        {
            isPlaying = false;
            isFinished = true;
            setControls(false);
            continuePlay();
            MonoSingleton<SceneManager>.instance.ChangeScene(sceneType, subType, null, true);
        }
    }
}
