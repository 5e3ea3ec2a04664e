/*
 * Runs the lobby scene around one local player. initialize must be called once: it spawns the
 * player and its supporters and pets as followers, points the NPCs and menu objects at the player,
 * registers as the chat callback and subscribes to input, and OnDestroy undoes those last two
 * steps. Every spawned entity is kept in _entities and leaves it only through despawn, while other
 * avatars are also keyed in _otherPlayers so chat callbacks can find them. Local moves go to
 * character movement and then to chat, by the guild or square call that _isGuildHall picks.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The lobby square (or the guild hall): spawns the local player with its party supporters and
    /// pets, walks the player where the input points, and links the NPCs, menu objects and
    /// campfires to the player. The other avatars of the chat channel come, move and go as the
    /// chat server tells, and the local player's moves are told to it.
    /// </summary>
    public class SquareManager : MonoSingleton<SquareManager>, IChatManagerCallback
    {
        [SerializeField] private GameObject _hudRoot;
        [SerializeField] private bool _isGuildHall;
        [SerializeField] private GuildHallItemController _guildHallItemController;
        [SerializeField] private SquareBonfireController _bonfireController;
        [SerializeField] private Transform _playerSpawnPoint;

        /// <summary>
        /// Holds everything spawned here, the local player included; despawn is what removes
        /// entries.
        /// </summary>
        private List<BaseEntity> _entities = new List<BaseEntity>();
        private List<Npc> _supporters = new List<Npc>();
        private List<PetEntity> _pets = new List<PetEntity>();
        /// <summary>
        /// Keyed by avatar id with AvatarIdComparer deciding equality; it holds only other avatars,
        /// never the local player.
        /// </summary>
        private Dictionary<AvatarId, Player> _otherPlayers = new Dictionary<AvatarId, Player>(new AvatarIdComparer());
        /// <summary>
        /// Empty until initialize fills it, so resetAllSquareNpcCollider does nothing before then.
        /// </summary>
        private SquareNpc[] _squareNpcs = new SquareNpc[0];
        private SquareMenuObject[] _menuObjects = new SquareMenuObject[0];
        // Guild shown for the local player, set when it changes before the account is reloaded.
        private string _forcedGuildName;
        private string _forcedGuildEmblem;

        public GameObject hudRoot { get { return _hudRoot; } }
        public bool isGuildHall { get { return _isGuildHall; } }
        public GuildHallItemController guildHallItemController { get { return _guildHallItemController; } }
        public Player localPlayer { get; private set; }
        public IEnumerable<BaseEntity> entities { get { return _entities; } }

        public void initialize(Avatar avatar)
        {
            Account account = Account.instance;
            // Tells the account whether this is the guild hall before the player is loaded.
            account.setLobbyType(_isGuildHall);

            Player player = MonoSingleton<ResourceManager>.instance.loadPlayer(avatar);
            // Other players' objects take their avatar name, which tells them apart from this one.
            player.name = "LocalPlayer";
            player.setAvatar(avatar);
            player.initialize(EntityType.Value.Player, null);
            // With no spawn point, the player stays where the loaded prefab put it.
            if (_playerSpawnPoint != null)
            {
                player.cachedTransform.position = _playerSpawnPoint.position;
            }
            player.spawned();
            // localPlayer must be set before respawnSupporters and respawnPets, which attach
            // followers to it and read its position.
            localPlayer = player;
            _entities.Add(player);

            respawnSupporters();
            respawnPets(true);

            // Found only once here, so NPCs or menu objects added to the scene later are not
            // linked to the player.
            _squareNpcs = FindObjectsOfType<SquareNpc>();
            for (int i = 0; i < _squareNpcs.Length; i++)
            {
                _squareNpcs[i].setPlayer(player.cachedTransform);
            }
            _menuObjects = FindObjectsOfType<SquareMenuObject>();
            for (int i = 0; i < _menuObjects.Length; i++)
            {
                _menuObjects[i].setPlayer(player.cachedTransform);
            }

            ChatManager chat = MonoSingleton<ChatManager>.instance;
            chat.setCallback(this);
            // The same flag later picks the move call in moveLocalPlayer, so the appearance and
            // the moves go to the same kind of channel.
            if (_isGuildHall)
            {
                chat.setGuildAppearance(true, player.cachedTransform);
            }
            else
            {
                chat.setSquareAppearance(true, player.cachedTransform);
            }

            InputManager input = MonoSingleton<InputManager>.instance;
            // Touch input and NPC targeting share onMoveByTouch, which ignores the target and
            // walks to the hit point.
            input.eventMoveByTouch += onMoveByTouch;
            input.eventMoveByPress += moveLocalPlayer;
            input.eventMoveToSquareNpc += onMoveByTouch;

            // The square's channel: the local player appears in it once the chat server takes it.
            chat.checkConnection();

            // The guild hall refreshes its items instead of fires, and an offline square asks for
            // no fires.
            if (_isGuildHall)
            {
                _guildHallItemController.refreshAllItems();
            }
            else if (MonoSingleton<GameManager>.instance.isOnline)
            {
                reqCampfireList();
            }
        }

        protected override void OnDestroy()
        {
            // Either singleton may already be gone at teardown, so each one is checked before it
            // is used.
            if (MonoSingleton<InputManager>.hasInstance())
            {
                InputManager input = MonoSingleton<InputManager>.instance;
                input.eventMoveByTouch -= onMoveByTouch;
                input.eventMoveByPress -= moveLocalPlayer;
                input.eventMoveToSquareNpc -= onMoveByTouch;
            }
            if (MonoSingleton<ChatManager>.hasInstance())
            {
                // Clearing the callback stops chat events from reaching a destroyed square.
                MonoSingleton<ChatManager>.instance.setCallback(null);
            }
            base.OnDestroy();
        }

        public void resetAllSquareNpcCollider()
        {
            // Sets every NPC, menu object and campfire trigger off; for a bonfire this clears its
            // arm, so it ignores entries until re-enabled.
            for (int i = 0; i < _squareNpcs.Length; i++)
            {
                _squareNpcs[i].enableTriggerCollider(false);
            }
            for (int i = 0; i < _menuObjects.Length; i++)
            {
                _menuObjects[i].enableTriggerCollider(false);
            }
            // Skipped when no bonfire controller is assigned.
            if (_bonfireController != null)
            {
                for (int i = 0; i < _bonfireController.squareBonfires.Count; i++)
                {
                    _bonfireController.squareBonfires[i].enableTriggerCollider(false);
                }
            }
        }

        /// <summary>
        /// Only walks there; the bonfire reacts on arrival through its own area trigger, if it is
        /// armed.
        /// </summary>
        public void tryToGoToBonfire(SquareBonfire bonfire)
        {
            moveLocalPlayer(bonfire.transform.position);
        }

        public void tryToGoToSquareNpc(SquareNpc npc)
        {
            moveLocalPlayer(npc.transform.position);
        }

        public void tryToGoToTargetTransform(SquareMenuObject menuObject)
        {
            moveLocalPlayer(menuObject.transform.position);
        }

        public void setForceLocalPlayerGuildInfo(string guildName, string guildEmblem)
        {
            _forcedGuildName = guildName;
            _forcedGuildEmblem = guildEmblem;
        }

        /// <summary>
        /// Replaces the lobby supporters with the members of the selected normal party.
        /// </summary>
        public void respawnSupporters()
        {
            // Each old supporter leaves the formation before its object is destroyed.
            for (int i = 0; i < _supporters.Count; i++)
            {
                localPlayer.supporterFormation.remove(_supporters[i]);
                despawn(_supporters[i]);
            }
            _supporters.Clear();

            SupporterManager supporterManager = Singleton<SupporterManager>.instance;
            // Up to two members, main then sub; a null slot is skipped, so a party of one spawns
            // one follower.
            Supporter[] members = { supporterManager.mainSupporter, supporterManager.subSupporter };
            for (int i = 0; i < members.Length; i++)
            {
                if (members[i] == null)
                {
                    continue;
                }
                // A follower walks after the player: its movement is there before the Npc caches it.
                GameObject follower = new GameObject(members[i].name);
                follower.AddComponent<CharacterMovement>();
                Npc npc = follower.AddComponent<Npc>();
                npc.initialize(members[i].dataCode, members[i].currentLevel, EntityType.Value.Supporter, localPlayer);
                spawnFollower(npc);
                _supporters.Add(npc);
                // Formation membership mirrors _supporters, so the loop above removes exactly
                // these on the next respawn.
                localPlayer.supporterFormation.add(npc);
            }
        }

        /// <summary>
        /// Replaces the lobby pets with the account's equipped pets; without force, nothing is done
        /// while the same pets are out.
        /// </summary>
        public void respawnPets(bool force)
        {
            Account account = Account.instance;
            PetData[] pets = { account.mainPet, account.subPet };
            // The shortcut needs matching counts: main pet A and no sub pet against one spawned A
            // can return early, while a new sub pet B gives counts 2 and 1 and respawns both.
            if (!force && _pets.Count == countNotNull(pets))
            {
                bool same = true;
                // j walks _pets in step with the non-null entries of pets, which is the order the
                // loop below adds them.
                for (int i = 0, j = 0; i < pets.Length; i++)
                {
                    if (pets[i] != null)
                    {
                        same &= _pets[j++].petData == pets[i];
                    }
                }
                if (same)
                {
                    return;
                }
            }

            // A change to either pet respawns all of them, not just the changed one.
            for (int i = 0; i < _pets.Count; i++)
            {
                despawn(_pets[i]);
            }
            _pets.Clear();
            for (int i = 0; i < pets.Length; i++)
            {
                if (pets[i] == null)
                {
                    continue;
                }
                // The pet's own model, as its npc names it.
                PetEntity pet = Instantiate(MonoSingleton<ResourceManager>.instance.loadNpcPrefab(pets[i].getNpcCode())).GetComponent<PetEntity>();
                pet.initialize(pets[i], localPlayer);
                spawnFollower(pet);
                _pets.Add(pet);
            }
        }

        void spawnFollower(Npc npc)
        {
            // Placed at the player first, so a follower starts beside it rather than where its
            // object was created.
            npc.cachedTransform.position = localPlayer.cachedTransform.position;
            npc.spawned();
            npc.cachedCharacterMovement.follow(localPlayer.cachedTransform);
            _entities.Add(npc);
        }

        void despawn(BaseEntity entity)
        {
            // The one path out for every entity: off the list, told it is despawned, then its
            // object destroyed by Unity at the end of the frame.
            _entities.Remove(entity);
            entity.despawned();
            Destroy(entity.gameObject);
        }

        /// <summary>
        /// Counts filled pet slots for the same-pets shortcut; for example, a main pet with no sub
        /// pet gives 1.
        /// </summary>
        static int countNotNull(PetData[] pets)
        {
            int count = 0;
            for (int i = 0; i < pets.Length; i++)
            {
                if (pets[i] != null)
                {
                    count++;
                }
            }
            return count;
        }

        void onMoveByTouch(Transform target, Vector3 hitPosition)
        {
            moveLocalPlayer(hitPosition);
        }

        void moveLocalPlayer(Vector3 position)
        {
            // With no player yet, or while it is fishing, the move is dropped and nothing is sent
            // to chat.
            if (localPlayer == null || localPlayer.currentState.isFishing())
            {
                return;
            }
            // Walks locally first, then sends the target with the current rotation, not the one
            // the player will have on arrival.
            localPlayer.cachedCharacterMovement.moveTo(position);

            ChatManager chat = MonoSingleton<ChatManager>.instance;
            if (_isGuildHall)
            {
                chat.guildMoveTo(position, localPlayer.cachedTransform.rotation);
            }
            else
            {
                chat.moveTo(position, localPlayer.cachedTransform.rotation);
            }
        }

        Player findOtherPlayer(AvatarId avatarId)
        {
            Player player;
            // A missing id leaves player null, which every caller treats as an unknown avatar.
            _otherPlayers.TryGetValue(avatarId, out player);
            return player;
        }

        void removeOtherPlayers()
        {
            // The dictionary is cleared after the loop, because removing entries while enumerating
            // Values would throw.
            foreach (Player player in _otherPlayers.Values)
            {
                despawn(player);
            }
            _otherPlayers.Clear();
        }

        /// <summary>
        /// Only logged; no retry or state change follows.
        /// </summary>
        public void onChatError(ChatCode code)
        {
            Debug.Log("Square: chat error " + code);
        }

        /// <summary>
        /// A new channel has other avatars and other fires.
        /// </summary>
        public void onChannelChanged()
        {
            // Players of the old channel are dropped, and new ones are added as onAvatarEntered
            // reports them.
            removeOtherPlayers();
            if (!_isGuildHall && MonoSingleton<GameManager>.instance.isOnline)
            {
                reqCampfireList();
            }
        }

        public void onDisconnected()
        {
            removeOtherPlayers();
            if (!_isGuildHall)
            {
                // Fires are cleared only outside the guild hall.
                _bonfireController.deactiveFires();
            }
        }

        /// <summary>
        /// Another avatar of the channel, at the place the chat server keeps for it.
        /// </summary>
        public void onAvatarEntered(OtherUserInfo userInfo, int index)
        {
            AvatarId avatarId = userInfo.avatarInfo.asAvatarId;
            // A duplicate enter for a known avatar is ignored, which keeps its existing object and
            // also keeps Add below from throwing.
            if (findOtherPlayer(avatarId) != null)
            {
                return;
            }
            Avatar avatar = new Avatar(userInfo);
            Player player = MonoSingleton<ResourceManager>.instance.loadPlayer(avatar);
            player.name = avatar.name;
            player.setAvatar(avatar);
            player.initialize(EntityType.Value.Player, null);
            Participant participant = MonoSingleton<ChatManager>.instance.getChannelParticipant(avatarId);
            // The chat server's stored place wins; without it the avatar goes to the spawn point,
            // or stays where the prefab left it if there is none.
            if (participant != null && participant.transform != null)
            {
                player.setPosition(participant.transform.getPosition());
                player.setRotation(participant.transform.getRotation());
            }
            else if (_playerSpawnPoint != null)
            {
                player.setPosition(_playerSpawnPoint.position);
            }
            player.spawned();
            _otherPlayers.Add(avatarId, player);
            _entities.Add(player);
        }

        public void onAvatarLeft(Participant p)
        {
            Player player = findOtherPlayer(p.avatarId);
            if (player == null)
            {
                return;
            }
            // Removed from the map before despawn, so later callbacks for this id find nothing.
            _otherPlayers.Remove(p.avatarId);
            despawn(player);
        }

        /// <summary>
        /// Another avatar lit a fire: the slot is asked of the server.
        /// </summary>
        public void onCampfired(Participant p, int slot, bool big)
        {
            Account account = Account.instance;
            uint channel = (uint)MonoSingleton<ChatManager>.instance.currentChannelId;
            // slot arrives as an int and is cast to byte, so only values 0 to 255 pass unchanged.
            MonoSingleton<SessionManager>.instance.getCampfire(account.id, channel, (byte)slot, (RequestResultCode requestResultCode, CampfireList value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    // Failures are only logged here, with no retry, unlike the other requests in
                    // this class.
                    MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
                    return;
                }
                // Unity's overloaded null check on this drops an answer that arrives after the
                // manager is destroyed; only the first fire in the list is added.
                if (this != null && value.list != null && value.list.Count > 0)
                {
                    _bonfireController.addFire(value.list[0]);
                }
            });
        }

        public void onAvatarMovedTo(AvatarId avatarId, Vector3 position)
        {
            Player player = findOtherPlayer(avatarId);
            if (player != null)
            {
                player.cachedCharacterMovement.moveTo(position);
            }
        }

        /// <summary>
        /// Another avatar's evade: it turns to the angle (away from it when backward) and jumps in place.
        /// </summary>
        public void onAvatarEvaded(AvatarId avatarId, int angle, bool backward)
        {
            Player player = findOtherPlayer(avatarId);
            if (player == null)
            {
                return;
            }
            // For example, an angle of 30 with backward set faces 210 degrees; the evade is given
            // the avatar's own position.
            player.setRotation(Quaternion.Euler(0f, backward ? angle + 180f : angle, 0f));
            player.cachedCharacterMovement.evade(player.cachedTransform.position);
        }

        /// <summary>
        /// Another avatar's equipment changed (its respawn message): its user info asked again and
        /// the avatar put back in its place with it.
        /// </summary>
        public void onAvatarRespawned(AvatarId avatarId)
        {
            Player player = findOtherPlayer(avatarId);
            if (player == null)
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.getOtherUserInfoByAvatarId(avatarId, (RequestResultCode requestResultCode, OtherUserInfo userInfo, Action retryCallback) =>
            {
                // Drops stale answers: a failure, missing info, a destroyed manager, or an avatar
                // that left or was replaced since the request, found by comparing with the player
                // captured above by reference.
                if (!SessionManager.isOK(requestResultCode) || userInfo == null || this == null || findOtherPlayer(avatarId) != player)
                {
                    return;
                }
                if (_isGuildHall)
                {
                    MonoSingleton<ChatManager>.instance.updateGuildUserInfo(avatarId, userInfo);
                }
                else
                {
                    MonoSingleton<ChatManager>.instance.updateUserInfo(avatarId, userInfo);
                }
                // Rebuilt from scratch: removed and despawned, then entered again, where the chat
                // participant's stored transform places it.
                _otherPlayers.Remove(avatarId);
                despawn(player);
                onAvatarEntered(userInfo, 0);
            });
        }

        /// <summary>
        /// Another avatar cast its line: it turns to the water (the rotation it sent) in the fishing pose.
        /// </summary>
        public void onAvatarFishing(AvatarId avatarId, float rotation)
        {
            Player player = findOtherPlayer(avatarId);
            if (player == null)
            {
                return;
            }
            // Stopped first so no walk in progress goes on under the fishing pose.
            player.cachedCharacterMovement.stop();
            player.setRotation(Quaternion.Euler(0f, rotation, 0f));
            player.cachedCharacterAnimation.fishingIdle();
        }

        /// <summary>
        /// Another avatar's catch: it pulls the fish up.
        /// </summary>
        public void onAvatarFishUp(AvatarId avatarId, int fishCode)
        {
            Player player = findOtherPlayer(avatarId);
            if (player == null)
            {
                return;
            }
            Debug.Log("Square: " + player.name + " caught fish " + fishCode);
            player.cachedCharacterAnimation.fishUp();
        }

        public void onAvatarTransformSynced(AvatarId avatarId, Vector3 position, Quaternion rotation)
        {
            Player player = findOtherPlayer(avatarId);
            if (player != null)
            {
                // Any walk is stopped before the snap, so the avatar stays at the synced position.
                player.cachedCharacterMovement.stop();
                player.setPosition(position);
                player.setRotation(rotation);
            }
        }

        void reqCampfireList()
        {
            Account account = Account.instance;
            uint channel = (uint)MonoSingleton<ChatManager>.instance.currentChannelId;
            MonoSingleton<SessionManager>.instance.getCampfireList(account.id, channel, (RequestResultCode requestResultCode, CampfireList value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    // Errors go to the session manager with a retry callback that asks again.
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // The answer may come after the scene is gone, and Unity's null check on this
                // skips it then.
                if (this != null)
                {
                    _bonfireController.setFire(value);
                }
            });
        }
    }
}
