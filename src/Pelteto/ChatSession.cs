/*
 * Keeps one client connection to a chat connector, turning game actions into route requests and
 * server pushes into calls on an IChatSessionCallback. connect reads the chat server address and
 * opens a client. After the handshake it sends an enter request. Only when that reply parses with
 * an ok code are the push handlers registered and the stage set to connectedToConnector, which is
 * what isConnected needs. Until then every public send method returns without sending. Once
 * connected, each one builds a JsonObject and sends it on a fixed route. Most chat routes treat a
 * non-ok reply code as fatal, reporting it and calling disconnect. Guild routes only report
 * guildServerDown and keep the connection open. disconnect closes the client and returns the
 * session to none, so connect can run again.
 */
using System;
using SimpleJson;
using UnityEngine;

using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
    public class ChatSession
    {
        /// <summary>
        /// Routes follow the serverType.handler.method form used by Pomelo requests.
        /// broadcastToChatServers is a connector route shared by the whisper, raid and duel
        /// messages, which are told apart only by their cmd field.
        /// </summary>
        private const string routeQueryEntry = "gate.gateHandler.queryEntry";
        private const string routeEnterChannel = "connector.entryHandler.enter";
        private const string routeSelectChannel = "connector.entryHandler.channel";
        private const string routeRecommendChannel = "connector.entryHandler.recommend";
        private const string broadcastToChatServers = "connector.entryHandler.broadcastToChatServers";
        private const string routeAppearance = "chat.chatHandler.appear";
        private const string routeSendChat = "chat.chatHandler.send";
		private const string routeSendCampfire = "chat.chatHandler.campfire";
        private const string routeMoveTo = "chat.chatHandler.moveTo";
        private const string routeEvade = "chat.chatHandler.evade";
        private const string routeGuildEnterChannel = "connector.entryHandler.enterGuild";
        private const string routeGuildLeaveChannel = "connector.entryHandler.leaveGuild";
        private const string routeGuildAppearance = "guild.guildHandler.appear";
        private const string routeGuildSendChat = "guild.guildHandler.send";
        private const string routeGuildMoveTo = "guild.guildHandler.moveTo";

        /// <summary>
        /// Connection stages. Only connectedToConnector lets the public send methods through, and
        /// connect runs only from none. querying is set only by queryEntry.
        /// </summary>
        private enum State
        {
            none,
            querying,
            connectingToConnector,
            connectedToConnector,
        }

        /// <summary>
        /// Only disconnect sets the stage back to none, and connect requires none.
        /// </summary>
        private State _currentState = State.none;
        /// <summary>
        /// A new instance is made by each openClient call and set to null by closeClient.
        /// isConnected and isConnecting both check it for null before reading its isConnected flag.
        /// </summary>
        private Pomelo.DotNetClient.PomeloClient _client = null;
        
        private AccountId _accountId;
        private IChatSessionCallback _callback;

        /// <summary>
        /// True while the socket is up but the enter request has not yet succeeded, such as after
        /// the handshake in connectToConnector and before its reply is handled.
        /// </summary>
        public bool isConnecting
        {
            get
            {
                return _currentState != State.connectedToConnector && _client != null && _client.isConnected;
            }
        }
        
        /// <summary>
        /// Needs both the session stage and a live socket. A client whose isConnected flag is false
        /// makes every public send method return early, even while the stage is still
        /// connectedToConnector.
        /// </summary>
        public bool isConnected
        {
            get
            {
                return _currentState == State.connectedToConnector && _client != null && _client.isConnected;
            }
        }
        
        /// <summary>
        /// Reset to 0 after each handshake and set to the rid of each successful enter or channel
        /// reply. channelSelected compares the next rid against it.
        /// </summary>
        public int currentChannelId
        {
            get; private set;
        }

        /// <summary>
        /// The account id is sent as the sender of chat and campfire messages and is used to drop
        /// join and leave pushes about this same account. The callback receives all results and
        /// errors.
        /// </summary>
        public ChatSession(AccountId accountId, IChatSessionCallback callback)
        {
            _accountId = accountId;
            _callback = callback;
        }

        // public methods
        public void connect(string sessionId, ChatTransform lastTransform, int prevChannelId)
        {
            // Ignored unless the session is idle, so a second call while a connection is starting
            // or live does nothing. Call disconnect first to reconnect.
            if (_currentState != State.none)
            {
                return;
            }   

            // The stage changes before any network work, so a repeat call made before the
            // handshake completes is also rejected.
            _currentState = State.connectingToConnector;

			// The address pair holds the host as key and the port as value. Convert.ToUInt16
			// throws if the value is not numeric or lies outside 0 to 65535.
			Pelteto.KeyValue connectorAddress = Url.getChatServerAddress();
            connectToConnector(connectorAddress.key, System.Convert.ToUInt16(connectorAddress.value), sessionId, lastTransform, prevChannelId);
        }

        /// <summary>
        /// Works in any stage, including from inside a reply callback, because closeClient does
        /// nothing when no client exists. Resetting to none lets connect run again.
        /// </summary>
        public void disconnect()
        {
            closeClient();

            _currentState = State.none;
        }

        /// <summary>
        /// The appear flag travels as 1 or 0 on the chat appear route.
        /// </summary>
        public void setSquareAppearance(bool on)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("appear", on ? 1 : 0);

            _client.request(routeAppearance, msg, (JsonObject data) => 
            {
                AppearResult result = null;
                try
                {
                    // An unparsable reply is dropped with no error callback and no disconnect.
                    result = JsonUtil.fromJson<AppearResult>(data.ToString());
                }
                catch (System.Exception)
                {
                    return;
                }

                // A reply that parses but fails ends the session. The guild version only reports
                // guildServerDown instead.
                if (!result.isSucceeded)
                {
                    _callback.chatError(result.code);
                    disconnect();
                    return;
                }

                // Transforms reach the callback only when turning appearance on. A successful off
                // reply triggers no callback.
                if (on && result.transforms != null)
                {
                    _callback.transformSynced(result.transforms);
                }
            });
        }

        public void sendMoveTo(Vector3 position, Quaternion rotation)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            // Coordinates are rounded to two decimals, so x 12.3456 is sent as 12.35. Math.Round
            // on a double rounds exact halves to even.
            msg.Add("x", (float)System.Math.Round(position.x, 2));
            msg.Add("y", (float)System.Math.Round(position.y, 2));
            msg.Add("z", (float)System.Math.Round(position.z, 2));
            // The facing is the Y euler angle, which Unity reports from 0 up to 360, truncated to
            // an int. For example, 89.9 degrees is sent as 89 and 359.99 as 359.
            msg.Add("angle", (int)rotation.eulerAngles.y);

            _client.request(routeMoveTo, msg, (JsonObject data) =>
            {
                // A reply without a code counts as ok. Any other code is reported through
                // chatError and the session is closed.
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        public void sendEvade(int angle, bool backward)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("angle", angle);
            // backward travels as 1 or 0. The angle is passed through as given, with no rounding
            // or range check.
            msg.Add("backward", backward ? 1 : 0);

            _client.request(routeEvade, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        public void sendChatMessage(string msg)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject jmsg = new JsonObject();
            jmsg.Add("content", msg);
            // The sender is always this session's account id. The whisper, raid and duel methods
            // take sender ids as arguments instead.
            jmsg.Add("from", _accountId);

            _client.request(routeSendChat, jmsg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        /// <summary>
        /// Whispers name the recipient by nickname rather than by account id and are sent with cmd
        /// whisper on the connector broadcast route.
        /// </summary>
        public void sendWhisperMessage(AccountId fromAccountId, string fromNickname, AvatarId fromAvatarId, DataCode.Value fromAvatarCode, string toNickname, string text)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("cmd", "whisper");
            msg.Add("fromAccountId", fromAccountId);
            msg.Add("fromNickname", fromNickname);
            msg.Add("fromAvatarId", fromAvatarId);
            msg.Add("fromAvatarCode", fromAvatarCode);
            msg.Add("toNickname", toNickname);
            msg.Add("content", text);

            _client.request(broadcastToChatServers, msg, (JsonObject data) => 
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        /// <summary>
        /// Unlike the whisper itself, the response addresses its target by account id under the key
        /// to.
        /// </summary>
        public void sendWhisperResponse(AccountId fromAccountId, string fromNickname, AccountId toAccountId)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("cmd", "whisper_response");
            msg.Add("fromAccountId", fromAccountId);
            msg.Add("fromNickname", fromNickname);
            msg.Add("to", toAccountId);

            _client.request(broadcastToChatServers, msg, (JsonObject data) => 
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        /// <summary>
        /// big travels as 1 or 0 and the sender is this session's account id. Incoming campfire
        /// pushes arrive through campfired.
        /// </summary>
        public void sendCampfireMessage(int campfireSlot, bool big)
        {
            if (!isConnected)
            {
                return;
            }
			
            JsonObject msg = new JsonObject();
            msg.Add("slot", campfireSlot);
			msg.Add("from", _accountId);
            msg.Add("big", big ? 1 : 0);

            _client.request(routeSendCampfire, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

		/// <summary>
		/// lobbyKey is added as a ulong. Raid invitations and their cancellations share cmd invite,
		/// and the incoming onInvite push is split by its cancel field in invited.
		/// </summary>
		public void sendRaidPartyInvitationMessage(AccountId fromAccountId, string fromNickname, DataCode.Value raidCode, ulong lobbyKey, AccountId toAccountId)
		{
			if (!isConnected)
			{
				return;
			}
			
			JsonObject msg = new JsonObject();
			msg.Add("cmd", "invite");
            msg.Add("fromAccountId", fromAccountId);
            msg.Add("fromNickname", fromNickname);
			msg.Add("raidCode", raidCode);
            msg.Add("lobbyKey", lobbyKey);
			msg.Add("to", toAccountId);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
		}
		
		/// <summary>
		/// A cancellation carries only the nickname and the target, and its cancel flag is a JSON
		/// boolean rather than 1.
		/// </summary>
		public void sendRaidPartyCancelInvitationMessage(string fromNickname, AccountId toAccountId)
		{
			if (!isConnected)
			{
				return;
			}
			
			JsonObject msg = new JsonObject();
			msg.Add("cmd", "invite");
			msg.Add("cancel", true);
			msg.Add("fromNickname", fromNickname);
			msg.Add("to", toAccountId);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
		}
		
		/// <summary>
		/// Rejections use their own cmd reject. reason is an int passed through unchanged.
		/// </summary>
		public void sendRaidPartyRejectMessage(AccountId fromAccountId, string fromNickname, DataCode.Value raidCode, AccountId toAccountId, int reason)
		{
			if (!isConnected)
			{
				return;
			}
			
			JsonObject msg = new JsonObject();
			msg.Add("cmd", "reject");
			msg.Add("fromAccountId", fromAccountId);
			msg.Add("fromNickname", fromNickname);
			msg.Add("raidCode", raidCode);
			msg.Add("to", toAccountId);
			msg.Add("reason", reason);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
		}

        /// <summary>
        /// Duel messages mirror the raid ones with their own cmd values (invite_dual, reject_dual,
        /// accept_dual). They carry the avatar id instead of a raid code and lobby key.
        /// </summary>
        public void sendFriendlyDualInvitationMessage(AccountId fromAccountId, string fromNickname, AvatarId fromAvatarId, AccountId toAccountId)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("cmd", "invite_dual");
            msg.Add("fromAccountId", fromAccountId);
            msg.Add("fromNickname", fromNickname);
            msg.Add("fromAvatarId", fromAvatarId);
            msg.Add("to", toAccountId);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        /// <summary>
        /// cmd stays invite_dual, and the cancel flag is what tells this apart from an invitation.
        /// </summary>
        public void sendFriendlyDualCancelInvitationMessage(string fromNickname, AccountId toAccountId)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("cmd", "invite_dual");
            msg.Add("cancel", true);
            msg.Add("fromNickname", fromNickname);
            msg.Add("to", toAccountId);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        public void sendFriendlyDualRejectMessage(AccountId fromAccountId, string fromNickname, AccountId toAccountId, int reason)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("cmd", "reject_dual");
            msg.Add("fromAccountId", fromAccountId);
            msg.Add("fromNickname", fromNickname);
            msg.Add("to", toAccountId);
            msg.Add("reason", reason);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        /// <summary>
        /// The acceptance carries the sender's avatar id, as the duel invitation does.
        /// </summary>
        public void sendFriendlyDualAcceptMessage(AccountId fromAccountId, string fromNickname, AvatarId fromAvatarId, AccountId toAccountId)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("cmd", "accept_dual");
            msg.Add("fromAccountId", fromAccountId);
            msg.Add("fromNickname", fromNickname);
            msg.Add("fromAvatarId", fromAvatarId);
            msg.Add("to", toAccountId);

            _client.request(broadcastToChatServers, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.chatError(code);
                    disconnect();
                }
            });
        }

        /// <summary>
        /// rid asks for a specific channel. The appear flag is read from the callback at send time,
        /// and the transform comes from ChatTransform.toJson.
        /// </summary>
        public void sendSelectChannelMessage(int channelId, ChatTransform playerTransform)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("rid", channelId);
            msg.Add("appear", _callback.shouldAppear());
            msg.Add("transform", playerTransform.toJson());

            _client.request(routeSelectChannel, msg, (JsonObject data) =>
            {
                // channelSelected returns false for an unparsable reply or for a failing code
                // marked critical. Only then is the session closed, so a non-critical failure
                // keeps the current channel and connection.
                if (!channelSelected(data))
                {
                    disconnect();                   
                }
            });
        }

        public void sendRecommendChannelMessage(ChatTransform playerTransform)
        {
            if (!isConnected)
            {
                return;
            }

            // Sent without a rid. Whatever rid the reply carries becomes currentChannelId through
            // the same channelSelected path.
            JsonObject msg = new JsonObject();
            msg.Add("appear", _callback.shouldAppear());
            msg.Add("transform", playerTransform.toJson());

            _client.request(routeRecommendChannel, msg, (JsonObject data) =>
            {
                if (!channelSelected(data))
                {
                    disconnect();
                }
            });
        }

        public void enterGuildChannel(ChatTransform playerTransform, ulong guildId, bool shouldAppear)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            // The guild id is sent as its decimal string. appear here is the caller's argument
            // rather than the callback's shouldAppear.
            msg.Add("gid", guildId.ToString());
            msg.Add("appear", shouldAppear);
            msg.Add("transform", playerTransform.toJson());

            _client.request(routeGuildEnterChannel, msg, (JsonObject data) =>
            {
                // The bool returned by enteredToGuildChannel is discarded, so a failed guild entry
                // never closes the chat session.
                enteredToGuildChannel(data);
            });
        }

        public void leaveGuildChannel()
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();

            // The reply is not inspected. Any reply, success or not, runs the callback's
            // guildLeft.
            _client.request(routeGuildLeaveChannel, msg, (JsonObject data) =>
            {
                leftFromGuildChannel(data);
            });
        }

        /// <summary>
        /// Same flow as setSquareAppearance on the guild route. A failing reply only reports
        /// guildServerDown and keeps the chat session open.
        /// </summary>
        public void setGuildAppearance(bool on)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("appear", on ? 1 : 0);

            _client.request(routeGuildAppearance, msg, (JsonObject data) => 
            {
                AppearResult result = null;
                try
                {
                    result = JsonUtil.fromJson<AppearResult>(data.ToString());
                }
                catch (System.Exception)
                {
                    return;
                }

                if (!result.isSucceeded)
                {
                    _callback.guildServerDown();
                    return;
                }

                if (on && result.transforms != null)
                {
                    _callback.guildTransformSynced(result.transforms);
                }
            });
        }

        /// <summary>
        /// Guild chat failures report guildServerDown and never disconnect, so the chat connection
        /// stays open.
        /// </summary>
        public void sendGuildChatMessage(string msg)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject jmsg = new JsonObject();
            jmsg.Add("content", msg);
            jmsg.Add("from", _accountId);

            _client.request(routeGuildSendChat, jmsg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.guildServerDown();
                }
            });
        }

        /// <summary>
        /// Encodes position and angle the same way sendMoveTo does, but a failure only reports
        /// guildServerDown.
        /// </summary>
        public void sendGuildMoveTo(Vector3 position, Quaternion rotation)
        {
            if (!isConnected)
            {
                return;
            }

            JsonObject msg = new JsonObject();
            msg.Add("x", (float)System.Math.Round(position.x, 2));
            msg.Add("y", (float)System.Math.Round(position.y, 2));
            msg.Add("z", (float)System.Math.Round(position.z, 2));
            msg.Add("angle", (int)rotation.eulerAngles.y);

            _client.request(routeGuildMoveTo, msg, (JsonObject data) =>
            {
                ChatCode code = parseChatCode(data);
                if (code != ChatCode.ok)
                {
                    _callback.guildServerDown();
                }
            });
        }

        // private methods
        private void queryEntry(Action<bool, string, ushort> callback)
        {
            // Opens a client on the same address connect uses and sends the account id as uid on
            // the gate route. The result comes back as callback(true, host, port). A missing code,
            // a code of 500, or a missing host or port gives callback(false, null, 0).
            _currentState = State.querying;

			Pelteto.KeyValue connectorAddress = Url.getChatServerAddress();
            openClient(connectorAddress.key, System.Convert.ToUInt16(connectorAddress.value),
                (JsonObject hsResult) =>
                {
                    JsonObject dict = new JsonObject();
                    dict.Add("uid", _accountId.ToString());

                    _client.request(routeQueryEntry, dict, (JsonObject data) =>
                    {
                        object tempObj;
                        if (!data.TryGetValue("code", out tempObj))
                        {
                            callback(false, null, 0);
                            return;
                        }

                        // Only 500 is treated as failure here. Any other code goes on to read host
                        // and port.
                        int code = System.Convert.ToInt32(tempObj);
                        if (code == 500)
                        {
                            callback(false, null, 0);
                            return;
                        }

                        object host;
                        object port;

                        if (data.TryGetValue("host", out host) && data.TryGetValue("port", out port))
                        {
                            callback(true, host.ToString(), System.Convert.ToUInt16(port));
                        }
                        else
                        {
                            callback(false, null, 0);
                        }
                    });
                }
            );
        }

        private void connectToConnector(string host, ushort port, string sessionId, ChatTransform playerTransform, int prevChannelId)
        {
            // Once the handshake completes, the enter request carries the session id, the appear
            // flag, the last transform and the previous channel id as rid. The reply decides the
            // stage.
            openClient(host, port,
                (JsonObject hsResult) =>
                {
                    // Cleared before the enter request, so until its reply succeeds the property
                    // reads 0 rather than an id from an earlier connection.
                    currentChannelId = 0;

                    JsonObject msg = new JsonObject();
                    msg.Add("sessionId", sessionId);
                    msg.Add("appear", _callback.shouldAppear());
                    msg.Add("transform", playerTransform.toJson());
                    msg.Add("rid", prevChannelId);

                    _client.request(routeEnterChannel, msg, (JsonObject data) =>
                    {
                        // Only here does the stage reach connectedToConnector, after the push
                        // handlers are registered and chatConnected has fired. On failure the
                        // client is closed and the stage returns to none.
                        if (connectedToConnector(data))
                        {
                            _currentState = State.connectedToConnector;
                        }
                        else
                        {
                            disconnect();
                        }
                    });
                }
            );
        }

        /// <summary>
        /// currentChannelId is set before chatConnected and chatJoined, so the callback sees the
        /// new id. During those callbacks the stage is still connectingToConnector, so isConnected
        /// is false and send calls made from them return early. Push handlers are registered only
        /// after a successful reply.
        /// </summary>
        private bool connectedToConnector(JsonObject data)
        {
            var channelInfo = parseChannelInfo(data);
            if (channelInfo == null)
            {
                return false;
            }

            if (channelInfo.code != ChatCode.ok)
            {
                _callback.chatError(channelInfo.code);
                return false;
            }

            currentChannelId = channelInfo.rid;
            _callback.chatConnected();

            chatChannelEntered(channelInfo);

            // add pomelo event
            _client.on("onAdd", participantJoined);
            _client.on("onLeave", participantLeft);
            _client.on("onChat", chatArrived);
            _client.on("onWhisper", whisperArrived);
            _client.on("onWhisperResponse", whisperResponsed);
            _client.on("onCampfire", campfired);
            _client.on("onInvite", invited);
            _client.on("onReject", rejected);
            _client.on("onInviteDual", dualInvited);
            _client.on("onRejectDual", dualRejected);
            _client.on("onAcceptDual", dualAccepted);
            _client.on("onPush", pushed);
            _client.on("onMoveTo", movedTo);
            _client.on("onEvade", evaded);
            _client.on("onChatServerDown", chatServerDown);

            // Guild pushes are registered on the same client, so guild events arrive only over the
            // chat connector connection.
            _client.on("onGuildAdd", guildMemberJoined);
            _client.on("onGuildLeave", guildMemberLeft);
            _client.on("onGuildChat", guildChatArrived);
            _client.on("onGuildMoveTo", guildMovedTo);
            _client.on("onGuildChatHistory", guildChatHistory);
            _client.on("onGuildServerDown", guildServerDown);

            return true;
        }

        /// <summary>
        /// Returns false only when the reply cannot be parsed. A failing code reports
        /// guildServerDown and returns true unless the info is marked critical.
        /// </summary>
        private bool enteredToGuildChannel(JsonObject data)
        {
            var channelInfo = parseGuildChannelInfo(data);
            if (channelInfo == null)
            {
                return false;
            }

            if (channelInfo.code != ChatCode.ok)
            {
                _callback.guildServerDown();
                return !channelInfo.isCritical;
            }

            guildChannelEntered(channelInfo);
            return true;
        }

        private bool leftFromGuildChannel(JsonObject data)
        {
            guildChannelLeft();
            return true;
        }

        /// <summary>
        /// Example: with currentChannelId 3, a reply with rid 3 calls chatChannelChanged(false) and
        /// rid 5 calls chatChannelChanged(true). In both cases the channel's user list is passed on
        /// through chatJoined.
        /// </summary>
        private bool channelSelected(JsonObject data)
        {
            var channelInfo = parseChannelInfo(data);
            if (channelInfo == null)
            {
                return false;
            }

            if (channelInfo.code != ChatCode.ok)
            {
                _callback.chatError(channelInfo.code);
                // After reporting the error, a non-critical failure returns true, so the caller
                // keeps the connection and currentChannelId is left unchanged.
                return !channelInfo.isCritical;
            }

            bool changed = true;

            if (channelInfo.rid == currentChannelId)
            {
                changed = false;
            }

            currentChannelId = channelInfo.rid;
            _callback.chatChannelChanged(changed);

            chatChannelEntered(channelInfo);

            return true;
        }

        /// <summary>
        /// Any deserialization exception becomes null, which callers treat as an unusable reply.
        /// The exception itself is dropped.
        /// </summary>
        private ChatChannelInfo parseChannelInfo(JsonObject data)
        {
            ChatChannelInfo channelInfo = null;
            try
            {
                channelInfo = JsonUtil.fromJson<ChatChannelInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return null;
            }

            return channelInfo;
        }

        private GuildChannelInfo parseGuildChannelInfo(JsonObject data)
        {
            GuildChannelInfo channelInfo = null;
            try
            {
                channelInfo = JsonUtil.fromJson<GuildChannelInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return null;
            }

            return channelInfo;
        }

        /// <summary>
        /// Returns ok when no code key is present, so replies that omit it count as success. A
        /// present code is converted to int and cast to ChatCode even when no named member matches.
        /// </summary>
        private ChatCode parseChatCode(JsonObject data)
        {
            object tempObj;
            if (data.TryGetValue("code", out tempObj))
            {
                return (ChatCode)System.Convert.ToInt32(tempObj);
            }

            return ChatCode.ok;
        }
		
        /// <summary>
        /// Passes the whole user list to chatJoined, the same callback name participantJoined uses
        /// for a single participant.
        /// </summary>
        private void chatChannelEntered(ChatChannelInfo channelInfo)
        {
            _callback.chatJoined(channelInfo.users);
        }

        private void participantJoined(JsonObject data)
        {
            Participant participant = null;
            try
            {
                participant = JsonUtil.fromJson<Participant>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // Joins for this session's own account id are dropped, so the callback hears only
            // about other accounts.
            if (participant.accountId != _accountId)
            {
                _callback.chatJoined(participant);
            }
        }

        private void participantLeft(JsonObject data)
        {
            object tempObj = null;

            // uid is converted to an unsigned 64-bit number and cast to AccountId. Pushes without
            // uid are ignored, as are those for this session's own account.
            if (data.TryGetValue("uid", out tempObj))
            {
                AccountId accountId = (AccountId)System.Convert.ToUInt64(tempObj);
                if (accountId != _accountId)
                {
                    _callback.chatLeft(accountId);
                }
            }
        }

        /// <summary>
        /// The push handlers from here on share one shape: deserialize the payload, drop it
        /// silently if that throws, and otherwise forward it to the matching callback.
        /// </summary>
        private void chatArrived(JsonObject data)
        {
            ChatMessageInfo chatMessageInfo = null;
            try
            {
                chatMessageInfo = JsonUtil.fromJson<ChatMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.chatted(chatMessageInfo);
        }

        private void whisperArrived(JsonObject data)
        {
            WhisperMessageInfo msgInfo = null;
            try
            {
                msgInfo = JsonUtil.fromJson<WhisperMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.whispered(msgInfo);
        }

        private void whisperResponsed(JsonObject data)
        {
            WhisperResponseInfo responseInfo = null;
            try
            {
                responseInfo = JsonUtil.fromJson<WhisperResponseInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.whisperResponsed(responseInfo);
        }
		
		private void campfired(JsonObject data)
		{
            CampfireMessageInfo campfireInfo = null;
            try
            {
                campfireInfo = JsonUtil.fromJson<CampfireMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }
			
			// Only accountId, slot and big are forwarded.
			_callback.campfired(campfireInfo.accountId, campfireInfo.slot, campfireInfo.big);
		}

        private void invited(JsonObject data)
        {
            InvitationMessageInfo invitation = null;
            try
            {
                invitation = JsonUtil.fromJson<InvitationMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // The same push type carries both invitations and their cancellations, and the cancel
            // field picks the callback.
            if (invitation.cancel)
            {
                _callback.inviteCancelled(invitation);
            }
            else
            {
                _callback.invited(invitation);
            }
        }

        private void rejected(JsonObject data)
        {
            RejectMessageInfo reject = null;
            try
            {
                reject = JsonUtil.fromJson<RejectMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.rejected(reject);
        }

        private void dualInvited(JsonObject data)
        {
            InvitationMessageInfo invitation = null;
            try
            {
                invitation = JsonUtil.fromJson<InvitationMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // Duel invitations and cancellations are split by the cancel field in the same way as
            // raid ones.
            if (invitation.cancel)
            {
                _callback.dualInviteCancelled(invitation);
            }
            else
            {
                _callback.dualInvited(invitation);
            }
        }

        private void dualRejected(JsonObject data)
        {
            RejectMessageInfo reject = null;
            try
            {
                reject = JsonUtil.fromJson<RejectMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.dualRejected(reject);
        }

        private void dualAccepted(JsonObject data)
        {
            AcceptMessageInfo accept = null;
            try
            {
                accept = JsonUtil.fromJson<AcceptMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.dualAccepted(accept);
        }

        private void pushed(JsonObject data)
        {
            ChatSystemMessaageInfo systemMessage = null;
            try
            {
                systemMessage = JsonUtil.fromJson<ChatSystemMessaageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // Only the msg text of the system message reaches the callback.
            _callback.chatSystemMessage(systemMessage.msg);
        }

        private void movedTo(JsonObject data)
        {
            MoveTo moveTo = null;
            try
            {
                moveTo = JsonUtil.fromJson<MoveTo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // Forwards the avatar id and the position built by MoveTo.getPosition.
            _callback.movedTo(moveTo.avatarId, moveTo.getPosition());
        }

        private void evaded(JsonObject data)
        {
            Evade evade = null;
            try
            {
                evade = JsonUtil.fromJson<Evade>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // Forwards avatar id, angle and backward as deserialized.
            _callback.evaded(evade.avatarId, evade.angle, evade.backward);
        }

        /// <summary>
        /// Unlike a socket drop handled by onNetworkStateChanged, this path closes the client
        /// without calling chatDisconnected.
        /// </summary>
        private void chatServerDown(JsonObject data)
        {
            // Error case, Chat disconnected
            disconnect();
        }

        private void guildChannelEntered(GuildChannelInfo channelInfo)
        {
            _callback.guildJoined(channelInfo);
        }

        private void guildChannelLeft()
        {
            _callback.guildLeft();
        }

        private void guildMemberJoined(JsonObject data)
        {
            Participant participant = null;
            try
            {
                participant = JsonUtil.fromJson<Participant>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            // Same self-filter as participantJoined, reported through the guild callback.
            if (participant.accountId != _accountId)
            {
                _callback.guildMemberJoined(participant);
            }
        }

        private void guildMemberLeft(JsonObject data)
        {
            object tempObj = null;

            if (data.TryGetValue("uid", out tempObj))
            {
                // Same uid handling as participantLeft, reported through guildMemberLeft.
                AccountId accountId = (AccountId)System.Convert.ToUInt64(tempObj);
                if (accountId != _accountId)
                {
                    _callback.guildMemberLeft(accountId);
                }
            }
        }

        private void guildChatArrived(JsonObject data)
        {
            ChatMessageInfo chatMessageInfo = null;
            try
            {
                chatMessageInfo = JsonUtil.fromJson<ChatMessageInfo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.guildChatted(chatMessageInfo);
        }

        private void guildMovedTo(JsonObject data)
        {
            MoveTo moveTo = null;
            try
            {
                moveTo = JsonUtil.fromJson<MoveTo>(data.ToString());
            }
            catch (System.Exception)
            {
                return;
            }

            _callback.guildMovedTo(moveTo.avatarId, moveTo.getPosition());
        }

        private void guildChatHistory(JsonObject data)
        {

        }

        /// <summary>
        /// Only notifies the callback. The connection stays open.
        /// </summary>
        private void guildServerDown(JsonObject data)
        {
            _callback.guildServerDown();
        }

        private void openClient(string host, ushort port, Action<JsonObject> callback)
        {
            // Each call builds a new PomeloClient and subscribes onNetworkStateChanged before
            // starting.
            _client = new Pomelo.DotNetClient.PomeloClient(false);
            _client.NetWorkStateChangedEvent += onNetworkStateChanged;
            // The init callback connects with no handshake user data, and callback then runs with
            // the handshake result.
            _client.initClientExtented(host, port, 1200, () =>
            {
                _client.connect(null, callback);
            });
        }

        private void closeClient()
        {
            if (_client != null)
            {
                // Unsubscribes before disconnecting, so a state change raised by this close is not
                // handled by onNetworkStateChanged and does not fire chatDisconnected.
                _client.NetWorkStateChangedEvent -= onNetworkStateChanged;
                _client.disconnect();
                _client = null;
            }
        }

        /// <summary>
        /// Reacts only while fully connected, so a drop during querying or connecting is not
        /// reported. On DISCONNECTED it closes the client and calls chatDisconnected, but the stage
        /// stays connectedToConnector. isConnected then reads false because the client is null, and
        /// connect keeps returning early until disconnect is called.
        /// </summary>
        private void onNetworkStateChanged(Pomelo.DotNetClient.NetWorkState state)
        {
            if (_currentState == State.connectedToConnector)
            {
                if (state == Pomelo.DotNetClient.NetWorkState.DISCONNECTED)
                {
                    closeClient();
                    _callback.chatDisconnected();
                }
            }
        }

        private void onLogDebug(string msg)
        {
        }

        private void onLogWarning(string msg)
        {
        }
    }
}
