using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The lobby square (or the guild hall): spawns the local player with its party supporters and
    /// pets, walks the player where the input points, and links the NPCs, menu objects and
    /// campfires to the player.
    /// </summary>
    public class SquareManager : MonoSingleton<SquareManager>
    {
        [SerializeField] private GameObject _hudRoot;
        [SerializeField] private bool _isGuildHall;
        [SerializeField] private GuildHallItemController _guildHallItemController;
        [SerializeField] private SquareBonfireController _bonfireController;
        [SerializeField] private Transform _playerSpawnPoint;

        private List<BaseEntity> _entities = new List<BaseEntity>();
        private List<Npc> _supporters = new List<Npc>();
        private List<PetEntity> _pets = new List<PetEntity>();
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
            account.setLobbyType(_isGuildHall);

            Player player = new GameObject("LocalPlayer").AddComponent<Player>();
            player.setAvatar(avatar);
            player.initialize(EntityType.Value.Player, null);
            if (_playerSpawnPoint != null)
            {
                player.cachedTransform.position = _playerSpawnPoint.position;
            }
            player.spawned();
            localPlayer = player;
            _entities.Add(player);

            respawnSupporters();
            respawnPets(true);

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

            InputManager input = MonoSingleton<InputManager>.instance;
            input.eventMoveByTouch += onMoveByTouch;
            input.eventMoveByPress += moveLocalPlayer;
            input.eventMoveToSquareNpc += onMoveByTouch;

            // The square's channel: the local player appears in it once the chat server takes it.
            ChatManager chat = MonoSingleton<ChatManager>.instance;
            chat.setSquareAppearance(true, player.cachedTransform);
            chat.checkConnection();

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
            if (MonoSingleton<InputManager>.hasInstance())
            {
                InputManager input = MonoSingleton<InputManager>.instance;
                input.eventMoveByTouch -= onMoveByTouch;
                input.eventMoveByPress -= moveLocalPlayer;
                input.eventMoveToSquareNpc -= onMoveByTouch;
            }
            base.OnDestroy();
        }

        public void resetAllSquareNpcCollider()
        {
            for (int i = 0; i < _squareNpcs.Length; i++)
            {
                _squareNpcs[i].enableTriggerCollider(false);
            }
            for (int i = 0; i < _menuObjects.Length; i++)
            {
                _menuObjects[i].enableTriggerCollider(false);
            }
            if (_bonfireController != null)
            {
                for (int i = 0; i < _bonfireController.squareBonfires.Count; i++)
                {
                    _bonfireController.squareBonfires[i].enableTriggerCollider(false);
                }
            }
        }

        public void tryToGoToBonfire(SquareBonfire bonfire)
        {
            moveLocalPlayer(bonfire.transform.position);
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
            for (int i = 0; i < _supporters.Count; i++)
            {
                despawn(_supporters[i]);
            }
            _supporters.Clear();

            SupporterManager supporterManager = Singleton<SupporterManager>.instance;
            Supporter[] members = { supporterManager.mainSupporter, supporterManager.subSupporter };
            for (int i = 0; i < members.Length; i++)
            {
                if (members[i] == null)
                {
                    continue;
                }
                Npc npc = new GameObject(members[i].name).AddComponent<Npc>();
                npc.initialize(members[i].dataCode, members[i].currentLevel, EntityType.Value.Supporter, localPlayer);
                spawnFollower(npc);
                _supporters.Add(npc);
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
            if (!force && _pets.Count == countNotNull(pets))
            {
                bool same = true;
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
                PetEntity pet = new GameObject("Pet" + i).AddComponent<PetEntity>();
                pet.initialize(pets[i], localPlayer);
                spawnFollower(pet);
                _pets.Add(pet);
            }
        }

        void spawnFollower(Npc npc)
        {
            npc.cachedTransform.position = localPlayer.cachedTransform.position;
            npc.spawned();
            npc.cachedCharacterMovement.follow(localPlayer.cachedTransform);
            _entities.Add(npc);
        }

        void despawn(Npc npc)
        {
            _entities.Remove(npc);
            npc.despawned();
            Destroy(npc.gameObject);
        }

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
            if (localPlayer == null || localPlayer.currentState.isFishing())
            {
                return;
            }
            localPlayer.cachedCharacterMovement.moveTo(position);
        }

        void reqCampfireList()
        {
            Account account = Account.instance;
            uint channel = (uint)MonoSingleton<ChatManager>.instance.currentChannelId;
            MonoSingleton<SessionManager>.instance.getCampfireList(account.id, channel, (RequestResultCode requestResultCode, CampfireList value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                if (this != null)
                {
                    _bonfireController.setFire(value);
                }
            });
        }
    }
}
