/*
 * Keeps one WebSocket connection to the match server open across scenes, turns incoming JSON
 * frames into typed static events, and sends matchmaking and raid-lobby requests. connect builds
 * the socket with createWebSocket and opens it. OnOpen then sends a registration message with the
 * current account and avatar ids and raises onConnected. Each text frame is parsed as a
 * WebsocketMessage whose type picks a handler; the handler parses the value field into a protocol
 * type and raises the matching event, or raises onError(null) when parsing fails. Request methods
 * first check isConnected; when the socket is not open they show an error dialog, start a
 * reconnect and send nothing.
 */
using Pelteto.Protocol;

using BestHTTP;
using BestHTTP.WebSocket;
using BestHTTP.WebSocket.Extensions;

using System;

namespace Pelteto
{
	public class MatchingManager : MonoSingleton<MatchingManager>
	{
		/// <summary>
		/// Outer envelope of every text frame. type selects the handler in OnMessageReceived, and
		/// value carries the payload as a string that the handler parses again as JSON into its own
		/// type. A frame such as {"type":"time.over"} needs no value at all.
		/// </summary>
		[Serializable]
		public class WebsocketMessage
		{
			public string type;
			public string value;
		}
		
		// websocket
		private WebSocket _webSocket;
		/// <summary>
		/// Becomes true only after OnOpen has sent registration, and disconnect resets it to false.
		/// OnError reads it to tell onDisconnected whether an open session was lost (true) or the
		/// connection never opened (false).
		/// </summary>
		private bool _isOpened = false;
		
		// event handlers
		public static Action onConnected = null;
		public static Action<bool> onDisconnected = null;
		public static Action<ErrorResult> onError = null;
		public static Action<MultiPlayRoomInfo> onRoomInfo = null;
		public static Action onMatchTimedOver = null;
		public static Action<RaidLobbyInfo> onRaidLobbyInfo = null;
		public static Action<MultiPlayUserInfo> onRaidLobbyJoined = null;
		public static Action<RaidWithdrawMember> onRaidLobbyLeft = null;
		public static Action<RaidKickMember> onRaidLobbyKicked = null;
		public static Action<RaidPingMember> onRaidLobbyPing = null;
		public static Action<RaidLobbyChat> onRaidLobbyChat = null;
		public static Action<RaidReturnToLobby> onRaidLobbyReturn = null;
		public static Action<RaidMatchStart> onRaidMatchingStarted = null;
		public static Action<RaidMatchCancel> onRaidMatchingCancelled = null;
		
		/// <summary>
		/// Drops every subscriber at once so handlers belonging to screens that no longer exist are
		/// not invoked. OnDisable calls it before closing the socket.
		/// </summary>
		public static void resetEventHandlers()
		{
			onConnected = null;
			onDisconnected = null;
			onError = null;
			onRoomInfo = null;
			onMatchTimedOver = null;
			onRaidLobbyInfo = null;
			onRaidLobbyJoined = null;
			onRaidLobbyLeft = null;
			onRaidLobbyKicked = null;
			onRaidLobbyPing = null;
			onRaidLobbyChat = null;
			onRaidLobbyReturn = null;
			onRaidMatchingStarted = null;
			onRaidMatchingCancelled = null;
		}

		//--------------------------------------------------------------------------------------------------
		// MonoBehavior
		//--------------------------------------------------------------------------------------------------
		public override void Init()
		{
			// Keeps the manager, and with it the open socket and its subscribers, alive across
			// scene loads.
			DontDestroyOnLoad(this);
		}

		void OnDisable()
		{
			// When the component is disabled, subscribers are cleared and the socket is torn down,
			// so no event reaches anyone after that.
			resetEventHandlers();
			
			disconnect();
		}

		//--------------------------------------------------------------------------------------------------
		// WebSocket
		//--------------------------------------------------------------------------------------------------
		void OnOpen(WebSocket ws)
		{
			// send regist
			ws.Send(string.Format("{{\"method\":\"regist\",\"accountId\":{0},\"avatarId\":{1} }}",
			                      Account.instance.id, 
			                      Account.instance.activeAvatar.id));
			
			// From here on, a socket error counts in OnError as the loss of an established
			// session.
			_isOpened = true;
			
			// did connect
			if ( onConnected != null)
			{
				onConnected();
			}
		}
		
		/// <summary>
		/// A frame that is not valid envelope JSON raises onError with null and is dropped, and a
		/// type missing from the switch is ignored without any event. Example:
		/// {"type":"raid.kick","value":"{...}"} goes to handleRaidKick, which parses value as
		/// RaidKickMember and raises onRaidLobbyKicked.
		/// </summary>
		void OnMessageReceived(WebSocket ws, string message)
		{
			////////////////////
			var msg = (WebsocketMessage)null;
			try
			{ msg = JsonUtil.fromJson<WebsocketMessage>(message); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			// handling
			switch (msg.type)
			{
			case "room.info":
				handleRoomInfo(msg);
				break;
			case "time.over":
				handleTimeOver();
				break;
			case "raid.user.info":
				handleRaidUserInfo(msg);
				break;
			case "raid.match.start":
				handleRaidMatchStart(msg);
				break;
			case "raid.match.cancel":
				handleRaidMatchCancel(msg);
				break;
			case "raid.withdraw":
				handleRaidWithdraw(msg);
				break;
			case "raid.kick":
				handleRaidKick(msg);
				break;
			case "raid.lobby.ping":
				handleRaidLobbyPing(msg);
				break;
			case "raid.lobby.chat":
				handleRaidLobbyChat(msg);
				break;
			case "raid.lobby.info":
				handleRaidLobbyInfo(msg);
				break;
			case "raid.lobby.return":
				handleRaidLobbyReturn(msg);
				break;
			case "error":
				handleError(msg);
				break;
			// The server's ping frame is answered through OnPing, which echoes the frame's value
			// back to the server.
			case "ping":
				handlePing(msg);
				break;
			}
		}
		
		void OnBinaryMessageReceived(WebSocket webSocket, byte[] message)
		{
		}
		
		void OnClosed(WebSocket ws, UInt16 code, string message)
		{
		}
		
		/// <summary>
		/// Any socket error tears the connection down and reports onDisconnected. The open flag is
		/// captured before disconnect resets it, so subscribers see whether the connection had been
		/// open. No reconnect starts here; it starts with an explicit connect or with the next
		/// request made while disconnected.
		/// </summary>
		void OnError(WebSocket ws, Exception ex)
		{
			bool wasOpened = _isOpened;
			
			disconnect();

			if ( onDisconnected != null)
			{
				onDisconnected(wasOpened);
			}
		}
		
		void OnErrorDesc(WebSocket ws, string error)
		{
		}
		
		void OnPing(string data)
		{
			// The data text is inserted into the JSON as a raw, unquoted value.
			_webSocket.Send(string.Format("{{\"method\":\"ping\", \"value\":{0}}}", data));
		}
		
		//==================================================================================================
		// handleEvent
		//==================================================================================================
		void handleRoomInfo(WebsocketMessage data)
		{
			////////////////////
			var info = (MultiPlayRoomInfo)null;
			// Every handler below follows this pattern. The envelope's value string is parsed a
			// second time into the event's own type. A parse exception raises onError(null) and
			// drops the message; otherwise the event fires if anyone is subscribed.
			try
			{ info = JsonUtil.fromJson<MultiPlayRoomInfo>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////

			if ( onRoomInfo != null)
			{
				onRoomInfo(info);
			}
		}
		
		void handleTimeOver()
		{
			if ( onMatchTimedOver != null )
			{
				onMatchTimedOver();
			}
		}

		/// <summary>
		/// A raid.user.info frame is reported to subscribers through onRaidLobbyJoined.
		/// </summary>
		void handleRaidUserInfo(WebsocketMessage data)
		{
			////////////////////
			var info = (MultiPlayUserInfo)null;
			try
			{ info = JsonUtil.fromJson<MultiPlayUserInfo>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////

			if ( onRaidLobbyJoined != null)
			{
				onRaidLobbyJoined(info);
			}
		}

		void handleRaidMatchStart(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidMatchStart)null;
			try
			{ info = JsonUtil.fromJson<RaidMatchStart>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////

			if ( onRaidMatchingStarted != null)
			{
				onRaidMatchingStarted(info);
			}
		}

		void handleRaidMatchCancel(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidMatchCancel)null;
			try
			{ info = JsonUtil.fromJson<RaidMatchCancel>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////

			if ( onRaidMatchingCancelled != null)
			{
				onRaidMatchingCancelled(info);
			}
		}

		void handleRaidWithdraw(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidWithdrawMember)null;
			try
			{ info = JsonUtil.fromJson<RaidWithdrawMember>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			if ( onRaidLobbyLeft != null)
			{
				onRaidLobbyLeft(info);
			}
		}

		void handleRaidKick(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidKickMember)null;
			try
			{ info = JsonUtil.fromJson<RaidKickMember>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			if ( onRaidLobbyKicked != null)
			{
				onRaidLobbyKicked(info);
			}
		}

		void handleRaidLobbyPing(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidPingMember)null;
			try
			{ info = JsonUtil.fromJson<RaidPingMember>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			if ( onRaidLobbyPing != null)
			{
				onRaidLobbyPing(info);
			}
		}

		void handleRaidLobbyChat(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidLobbyChat)null;
			try
			{ info = JsonUtil.fromJson<RaidLobbyChat>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			if ( onRaidLobbyChat != null)
			{
				onRaidLobbyChat(info);
			}
		}

		void handleRaidLobbyInfo(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidLobbyInfo)null;
			try
			{ info = JsonUtil.fromJson<RaidLobbyInfo>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			if ( onRaidLobbyInfo != null)
			{
				onRaidLobbyInfo(info);
			}
		}

		void handleRaidLobbyReturn(WebsocketMessage data)
		{
			////////////////////
			var info = (RaidReturnToLobby)null;
			try
			{ info = JsonUtil.fromJson<RaidReturnToLobby>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////

			if ( onRaidLobbyReturn != null)
			{
				onRaidLobbyReturn(info);
			}
		}
		
		/// <summary>
		/// Server error frames share the onError event with local parse failures. Subscribers tell
		/// the two apart by receiving a non-null ErrorResult versus null.
		/// </summary>
		void handleError(WebsocketMessage data)
		{
			////////////////////
			var error = (ErrorResult)null;
			try
			{ error = JsonUtil.fromJson<ErrorResult>(data.value); }
			catch ( Exception )
			{ if (onError != null) { onError(null); } return; }
			////////////////////
			
			if ( onError != null)
			{
				onError(error);
			}
		}

		void handlePing(WebsocketMessage data)
		{
			OnPing(data.value);
		}

		//==================================================================================================
		// Message
		//==================================================================================================
		public bool requestFriendlyStartMatch(AccountId accountId, AvatarId avatarId, AvatarId targetId, int partyNumber, bool autoskill, sbyte petPartyNo)
		{
			// Every request method shares this guard. When the socket is not open, a dialog is
			// shown, a reconnect begins and the request is dropped, not queued; the caller must
			// send again after onConnected fires.
			if (!isConnected())
			{
				showNotConnectedMessage();
				return false;
			}
			
			var request = new FriendlyMatchRequest(accountId, avatarId, targetId, partyNumber, autoskill, petPartyNo);
			// true only means the request was handed to an open socket. Any server answer arrives
			// later through the static events.
			_webSocket.Send(JsonUtil.toJson(request));

			return true;
		}
		
		public bool requestPvPStartMatch(AccountId accountId, AvatarId avatarId, int partyNumber, bool autoskill, sbyte petPartyNo)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return false;
			}
			
			var request = new PvPMatchRequest(accountId, avatarId, partyNumber, autoskill, petPartyNo);
			_webSocket.Send(JsonUtil.toJson(request));
			
			return true;
		}
		
		public bool requestPvPCancelMatch(AccountId accountId, AvatarId avatarId)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return false;
			}
			
			var request = new PvPMatchCancel(accountId, avatarId);
			_webSocket.Send(JsonUtil.toJson(request));

			return true;
		}
		
		/// <summary>
		/// Unlike the match requests, the raid-lobby senders return nothing, so the caller cannot
		/// tell from the call whether anything was sent.
		/// </summary>
		public void makeSyncRaidLobby(AccountId accountId, AvatarId avatarId, DataCode.Value raidDataCode)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}

			var request = new RaidMakeLobby(accountId, avatarId, raidDataCode);
			_webSocket.Send(JsonUtil.toJson(request));
		}
		
		public bool requestSyncRaidMatch(AccountId accountId, AvatarId avatarId)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return false;
			}
			
			var request = new RaidMatchRequest(accountId, avatarId);
			_webSocket.Send(JsonUtil.toJson(request));

			return true;
		}
		
		public void cancelSyncRaid(AccountId accountId, AvatarId avatarId, DataCode.Value raidDataCode)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}
			
			var request = new RaidMatchCancel(accountId, avatarId, raidDataCode);
			_webSocket.Send(JsonUtil.toJson(request));
		}
		
		public void joinSyncRaid(AccountId accountId, AvatarId avatarId, DataCode.Value raidDataCode, AccountId lobbyMasterId, UInt64 lobbyKey)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}
			
			var request = new RaidJoinLobby(accountId, avatarId, raidDataCode, lobbyMasterId, lobbyKey);
			_webSocket.Send(JsonUtil.toJson(request));
		}

		public void selectFriendSyncRaid(AccountId accountId, AvatarId avatarId, DataCode.Value raidDataCode, AccountId lobbyMasterId, UInt64 lobbyKey, string targetNickname)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}
			
			var request = new RaidSelectFriend(accountId, avatarId, raidDataCode, lobbyMasterId, lobbyKey, targetNickname);
            _webSocket.Send(JsonUtil.toJson(request));
		}

		public void kickSyncRaid(AvatarId avatarId)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}

			RaidKickMember request = new RaidKickMember(avatarId);
			_webSocket.Send(JsonUtil.toJson(request));
		}
		
		public void chatSyncRaid(string msg)
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}

			// The chat request takes the sender from the account's active avatar instead of from a
			// parameter, and the text is set after construction.
			var avatarId = Account.instance.activeAvatar.id;
			RaidLobbyChat request = new RaidLobbyChat(avatarId); 
			request.msg = msg;
			_webSocket.Send(JsonUtil.toJson(request));
		}
		
		public void returnToRaidLobby()
		{
			if (!isConnected())
			{
				showNotConnectedMessage();
				return;
			}

			var request = new RaidReturnToLobby();
			_webSocket.Send(JsonUtil.toJson(request));
		}
		
		//==================================================================================================
		// message dialogbox
		//==================================================================================================
		public static void showMatchingErrorMessage(DataCode.Value errorCode, Action callback = null)
		{
			// The dialog text is the localized description on the first line and the error code's
			// index in parentheses on the second. The callback runs for whatever action closes the
			// box.
			string msg = string.Format("{0}\n({1})", L10n.getDataCodeDesc(errorCode), ErrorCode.getIndex(errorCode));
			CommonMessageBox.instance.showOk(msg, (MessageBoxAction action) => { if (callback != null) { callback(); } });
		}

		//==================================================================================================
		// websocket extended
		//==================================================================================================
		public void connect ()
		{
			// An open socket is kept. Anything else, including a socket still connecting, is
			// discarded and replaced, so calling connect during a connection attempt restarts that
			// attempt.
			if (isConnected())
			{
				return;
			}
			
			disconnect();

			_webSocket = createWebSocket();
			
			_webSocket.Open();
		}

		public void disconnect()
		{
			if (_webSocket != null)
			{
				// Handlers come off before closing or aborting, so this socket raises no callbacks
				// into the manager and only a socket created later is listened to.
				_webSocket.OnOpen   -= OnOpen;
				_webSocket.OnMessage -= OnMessageReceived;
				_webSocket.OnBinary -= OnBinaryMessageReceived;
				_webSocket.OnClosed -= OnClosed;
				_webSocket.OnError  -= OnError;
				_webSocket.OnErrorDesc -= OnErrorDesc;
			}
			
			if (isConnected())
			{
				// Close is called on an open socket. A socket that is still connecting has its
				// request aborted.
				_webSocket.Close();
			}
			else if (_webSocket != null)
			{
				_webSocket.InternalRequest.Abort();
			}
			
			_webSocket = null;

			_isOpened = false;
		}

		public bool isConnected()
		{
			// IsOpen is false while the socket is still connecting and after it closes, so both
			// states count as not connected.
			return (_webSocket != null) && (_webSocket.IsOpen);
		}
		
		//==================================================================================================
		// WebSocket extended
		//==================================================================================================
		private WebSocket createWebSocket()
		{
			var url = Url.getMatchServerUrl();
			
			// create uri
			Uri uri = new Uri(url);
			
			// The session id goes in as the constructor's second argument, next to the
			// match-protocol subprotocol, and no extensions are enabled.
			var sessionId = SessionManager.instance.getSessionId();
			
			// create websocket
			var ws = new WebSocket(uri, sessionId, "match-protocol", new IExtension[0]);
			if (HTTPManager.Proxy != null)
			{
				// When a global HTTP proxy is set, this socket's request is given a proxy with the
				// same address and credentials.
				ws.InternalRequest.Proxy = new BestHTTP.HTTPProxy(HTTPManager.Proxy.Address,  HTTPManager.Proxy.Credentials, false);
			}

			// The library sends its own ping frame every 5000 ms. This is separate from the
			// server's ping message, which OnPing answers.
			ws.StartPingThread = true;
			ws.PingFrequency = 5000; // 5 second
			
			// add delegates
			ws.OnOpen   += OnOpen;
			// Each handler added here is removed again in disconnect, so any new handler must be
			// added to both places.
			ws.OnMessage += OnMessageReceived;
			ws.OnBinary += OnBinaryMessageReceived;
			ws.OnClosed += OnClosed;
			ws.OnError  += OnError;
			ws.OnErrorDesc += OnErrorDesc;
			
			return ws;
		}

		/// <summary>
		/// Shows the not-connected dialog and immediately starts connecting. Because connect
		/// discards a socket that is still connecting, each request made while offline shows
		/// another dialog and restarts the attempt.
		/// </summary>
		void showNotConnectedMessage()
		{
			var errorCode = ErrorCode.makeErrorCode(1610);
			showMatchingErrorMessage(errorCode);

			connect();
		}
	}
}
