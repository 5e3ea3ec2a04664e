using System;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using BestHTTP.WebSocket.Extensions;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto.Multi
{
    /// <summary>
    /// The link to the game server of a multiplayer match (PvP, friendly duel, raid): a WebSocket
    /// opened with the room the match server handed out. Messages come as
    /// MatchingManager.WebsocketMessage envelopes; the game steps go to the GameManager callback.
    /// </summary>
    public class MultiPlayManager : MonoSingleton<MultiPlayManager>
    {
        // More messages than this in one second count as an overloaded network.
        const int OverloadMessagesPerSecond = 60;

        private WebSocket _webSocket;
        private MultiPlayManagerCallback _callback;
        private GameSyncRpcController _gameSyncRpcController;
        private Dictionary<AvatarId, MultiPlayUserInfo> _gameUsers = new Dictionary<AvatarId, MultiPlayUserInfo>();
        private uint _roomId;
        private uint _secret;
        private StageType.Value _stageType;
        private DataCode.Value _sceneCode;
        private bool _useAutoSkill;
        private int _sentInWindow;
        private int _sentInLastWindow;
        private float _windowStart;
        private Action<PlayResult> _onPvPRecorded;
        private Action<RaidReward.PersonalReward> _onRaidRewarded;
        private Action _onRaidFailed;

        public bool isConnected { get; private set; }
        public DataCode.Value sceneCode { get { return _sceneCode; } }
        public StageType.Value stageType { get { return _stageType; } }
        public bool isHost { get; private set; }
        public bool isNetworkOverloaded { get { return _sentInLastWindow > OverloadMessagesPerSecond; } }

        public override void Init()
        {
            DontDestroyOnLoad(this);
        }

        public void login(string address, ushort port, uint roomId, uint secret, StageType.Value stageType, DataCode.Value sceneCode)
        {
            disconnect();
            _roomId = roomId;
            _secret = secret;
            _stageType = stageType;
            _sceneCode = sceneCode;
            _callback = MonoSingleton<GameManager>.instance;
            _gameSyncRpcController = new GameSyncRpcController(send);
            _gameUsers.Clear();

            _webSocket = new WebSocket(new Uri(string.Format("ws://{0}:{1}", address, port)), SessionManager.instance.getSessionId(), "game-protocol", new IExtension[0]);
            _webSocket.OnOpen += onOpen;
            _webSocket.OnMessage += onMessage;
            // A link closed before (the last match's, its close heard late) leaves the new one alone.
            _webSocket.OnClosed += (WebSocket ws, ushort code, string message) => { if (ws == _webSocket) disconnect(); };
            _webSocket.OnError += (WebSocket ws, Exception ex) => { if (ws == _webSocket) disconnect(); };
            _webSocket.Open();
        }

        public void setAutoSkill(bool useAutoSkill)
        {
            _useAutoSkill = useAutoSkill;
        }

        public MultiPlayUserInfo getGameUserInfo(AvatarId avatarId)
        {
            MultiPlayUserInfo info = null;
            _gameUsers.TryGetValue(avatarId, out info);
            return info;
        }

        // The other player of a one-on-one match.
        public MultiPlayUserInfo opponentUserInfo
        {
            get
            {
                foreach (var pair in _gameUsers)
                {
                    if (pair.Key != Account.instance.activeAvatar.id)
                    {
                        return pair.Value;
                    }
                }
                return null;
            }
        }

        // The room's other players (a raid party's members).
        public List<MultiPlayUserInfo> otherUserInfos
        {
            get
            {
                List<MultiPlayUserInfo> others = new List<MultiPlayUserInfo>();
                foreach (var pair in _gameUsers)
                {
                    if (pair.Key != Account.instance.activeAvatar.id)
                    {
                        others.Add(pair.Value);
                    }
                }
                return others;
            }
        }

        public void stageLoaded()
        {
            send("{\"method\":\"loaded\"}");
        }

        /// <summary>
        /// Reports the match's result; with onRecorded, the link stays until the room answers that it is recorded.
        /// </summary>
        public void pvpFinished(PlayResult result, Action<PlayResult> onRecorded = null)
        {
            _onPvPRecorded = onRecorded;
            send(string.Format("{{\"method\":\"pvp.finish\",\"result\":{0}}}", (int)result));
            if (onRecorded == null)
            {
                disconnect();
            }
        }

        /// <summary>
        /// Reports the raid party's win; the room answers with the player's reward and the link closes.
        /// </summary>
        public void raidFinished(Action<RaidReward.PersonalReward> onRewarded)
        {
            _onRaidRewarded = onRewarded;
            send("{\"method\":\"raid.finish\"}");
        }

        /// <summary>
        /// Reports the raid party's defeat; the room closes with nothing given, and the link with it.
        /// </summary>
        public void raidFailed(Action onClosed)
        {
            _onRaidFailed = onClosed;
            send("{\"method\":\"raid.fail\"}");
        }

        /// <summary>
        /// Runs every frame: counts the messages sent in each second for the overload check.
        /// </summary>
        public void tick()
        {
            if (Time.unscaledTime - _windowStart >= 1f)
            {
                _sentInLastWindow = _sentInWindow;
                _sentInWindow = 0;
                _windowStart = Time.unscaledTime;
            }
        }

        void send(string message)
        {
            if (_webSocket == null || !_webSocket.IsOpen)
            {
                return;
            }
            _webSocket.Send(message);
            _sentInWindow++;
        }

        void disconnect()
        {
            if (_webSocket != null && _webSocket.IsOpen)
            {
                _webSocket.Close();
            }
            else if (_webSocket != null)
            {
                // A link still connecting is aborted and never logs in.
                _webSocket.OnOpen -= onOpen;
                _webSocket.InternalRequest.Abort();
            }
            _webSocket = null;
            isConnected = false;
            isHost = false;
        }

        void onOpen(WebSocket ws)
        {
            Account account = Account.instance;
            Dictionary<string, object> login = new Dictionary<string, object>();
            login.Add("method", "login");
            login.Add("roomId", _roomId);
            login.Add("secret", _secret);
            login.Add("accountId", (ulong)account.id);
            login.Add("avatarId", (ulong)account.activeAvatar.id);
            login.Add("sceneCode", (uint)_sceneCode);
            login.Add("autoSkill", _useAutoSkill);
            login.Add("userInfo", account.makeMultiPlayUserInfo(_stageType));
            ws.Send(JsonUtil.toJson(login));
        }

        void onMessage(WebSocket ws, string message)
        {
            MatchingManager.WebsocketMessage msg = JsonUtil.fromJson<MatchingManager.WebsocketMessage>(message);
            switch (msg.type)
            {
            case "login":
                isConnected = true;
                isHost = msg.value == "host";
                _callback.multiPlayLoggedIn(_roomId);
                break;
            case "user.info":
                MultiPlayUserInfo userInfo = JsonUtil.fromJson<MultiPlayUserInfo>(msg.value);
                _gameUsers[(AvatarId)userInfo.avatarInfo.avatarId] = userInfo;
                break;
            case "prepare":
                _callback.multiPlayPrepared(playerSpawned);
                break;
            case "start":
                _callback.multiPlayStarted();
                break;
            case "pvp.finish":
                disconnect();
                Action<PlayResult> recorded = _onPvPRecorded;
                _onPvPRecorded = null;
                if (recorded != null)
                {
                    recorded((PlayResult)int.Parse(msg.value));
                }
                break;
            case "raid.finish":
                disconnect();
                Action<RaidReward.PersonalReward> rewarded = _onRaidRewarded;
                _onRaidRewarded = null;
                if (rewarded != null)
                {
                    rewarded(JsonUtil.fromJson<RaidReward.PersonalReward>(msg.value));
                }
                break;
            case "raid.fail":
                disconnect();
                Action failed = _onRaidFailed;
                _onRaidFailed = null;
                if (failed != null)
                {
                    failed();
                }
                break;
            case "ping":
                send(string.Format("{{\"method\":\"ping\",\"value\":{0}}}", msg.value));
                break;
            }
        }

        /// <summary>
        /// A character this client runs for the room (a PvP rival of the game server) is synchronized as a bot.
        /// </summary>
        public void botSpawned(BaseCharacter character)
        {
            character.cachedCharacterNetwork.spawned(isHost, isHost, _gameSyncRpcController, true);
        }

        void playerSpawned(Player player)
        {
            player.cachedCharacterNetwork.spawned(true, isHost, _gameSyncRpcController, false);
            send("{\"method\":\"ready\"}");
        }
    }
}
