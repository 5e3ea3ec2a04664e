/*
 * Keeps the client's link to the chat server and the local chat state: a queue of records not yet
 * shown, a capped history of shown records, the people present in the square channel and in the
 * guild channel, and recent whisper targets. Outgoing actions go straight to the ChatSession. Each
 * event handler from the session, shouldAppear aside, only queues a delegate under _lockObject,
 * and doCallPendingCallback runs that queue once per frame, so session events touch shared state
 * in one batch and not when they arrive. watchConnection polls every reconnectInterval seconds,
 * reconnects a dropped session and enters the guild channel once the square channel is joined.
 * disconnect stops both coroutines and resets the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto {
/// <summary>
/// MonoSingleton class for ChatStream management.
/// </summary>
public class ChatManager : MonoSingleton<ChatManager>, IChatSessionCallback
{
    /// <summary>
    /// Caps _chatRecordsBack, whose oldest entry is dropped once the count passes this value, and
    /// sets the starting capacity of both lists in Init; a later change affects only the cap.
    /// </summary>
    public int maxChatMessageCount = 100;
    /// <summary>
    /// Read once when watchConnection starts, because the WaitForSeconds built from it is reused,
    /// so a new value takes effect only after the next tryToConnect.
    /// </summary>
    public float reconnectInterval = 10f;   // seconds

    /// <summary>
    /// Front-first queue of records not yet displayed, filled by addChatRecord and by the incoming
    /// chat handlers and drained one at a time by getOldestChatMessage.
    /// </summary>
    private List<ChatRecord> _chatRecords;
    /// <summary>
    /// Records already taken from _chatRecords, kept for redisplay; control messages such as
    /// respawn, fishing and guild GUI strings never reach it.
    /// </summary>
    private List<ChatRecord> _chatRecordsBack;
    /// <summary>
    /// Time of the last record that went through addChatRecord, compared with the next one to
    /// decide whether a day separator is inserted.
    /// </summary>
    private DateTime _lastMessageTime = DateTime.MinValue;
    /// <summary>
    /// Set when the square channel join list arrives; watchConnection tries the guild channel only
    /// while this is true.
    /// </summary>
    private bool _isChatChannelEntered;
    /// <summary>
    /// Set by guildJoined and cleared by guildLeft, guildServerDown, disconnect and
    /// chatDisconnected; while false, watchConnection keeps retrying tryToEnterGuildChannel.
    /// </summary>
    private bool _isGuildChannelEntered;
    /// <summary>
    /// Channel to ask for on the next connect, so a reconnect returns to the channel the player was
    /// in; tryToConnect resets it to 0 after use.
    /// </summary>
    private int _prevChannelId;
    /// <summary>
    /// Last appearance state sent to the server, so setSquareAppearance sends only on a change.
    /// </summary>
    private bool _isSquareAppearing;
    private bool _isGuildAppearing;

    private ChatSession _chatSession;
    private Coroutine _watchConnection;
    private IChatManagerCallback _callback;

    /// <summary>
    /// The three channel tables are kept in step: participants by account, fetched user info by
    /// avatar, and avatar to account, which lets a lookup by avatar reach the Participant.
    /// </summary>
    private Dictionary<AccountId, Participant> _channelParticipants = new Dictionary<AccountId, Participant>(new AccountIdComparer());
    private Dictionary<AvatarId, OtherUserInfo> _channelUserInfos = new Dictionary<AvatarId, OtherUserInfo>(new AvatarIdComparer());
    private Dictionary<AvatarId, AccountId> _channelAvatars = new Dictionary<AvatarId, AccountId>(new AvatarIdComparer());

    /// <summary>
    /// The same three-table layout as the channel tables, for members present in the guild channel.
    /// </summary>
    private Dictionary<AccountId, Participant> _guildMembers = new Dictionary<AccountId, Participant>(new AccountIdComparer());
    private Dictionary<AvatarId, OtherUserInfo> _guildUserInfos = new Dictionary<AvatarId, OtherUserInfo>(new AvatarIdComparer());
    private Dictionary<AvatarId, AccountId> _guildAvatars = new Dictionary<AvatarId, AccountId>(new AvatarIdComparer());

    /// <summary>
    /// Nicknames that answered a whisper, oldest first, at most eight; also written to account
    /// settings.
    /// </summary>
    private List<string> _whisperTargets = new List<string>();

    /// <summary>
    /// Delegates queued by the session handlers, run and cleared by callPendingCallbacks; guarded
    /// by _lockObject.
    /// </summary>
    private List<Action> _pendingCallbacks = new List<Action>();
    private Coroutine _callPendingCallbacks;
    private object _lockObject = new object();

    public int currentChannelId
    {
        get
        {
            // Reports 0 whenever there is no live session, so record channelId and channel
            // comparisons see 0 while disconnected.
            return isConnected ? _chatSession.currentChannelId : 0;
        }

    }

    public bool isConnected
    {
        get
        {
            return _chatSession != null && _chatSession.isConnected;
        }
    }

    /// <summary>
    /// Returns a struct enumerator over the live dictionary; any change to the dictionary, such as
    /// one made by a queued callback, invalidates it, so it must be used up within one frame.
    /// </summary>
    public Dictionary<AvatarId, OtherUserInfo>.Enumerator channelUserInfos
    {
        get
        {
            return _channelUserInfos.GetEnumerator();
        }
    }

    public Dictionary<AvatarId, OtherUserInfo>.Enumerator guildUserInfos
    {
        get
        {
            return _guildUserInfos.GetEnumerator();
        }
    }

    public List<string>.Enumerator whisperTargets
    {
        get
        {
            return _whisperTargets.GetEnumerator();
        }
    }

    /// <summary>
    /// Set by chatWindowOpened and chatWindowClosed; toggleChatDialog uses it to choose open or
    /// close.
    /// </summary>
    public bool wasChatWindowOpened
    {
        get;
        private set;
    }

    /// <summary>
    /// Raised by an incoming whisper while the chat window is closed and cleared when the window
    /// opens.
    /// </summary>
    public bool hasNewWhisper
    {
        get;
        private set;
    }

    /// <summary>
    /// Stays null until setSquareAppearance gets a transform; it is sent with connect and channel
    /// selection requests.
    /// </summary>
    public ChatTransform localPlayerTransformOnSquare
    {
        get;
        private set;
    }

    public ChatTransform localPlayerTransformOnGuild
    {
        get;
        private set;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the manager and its session alive across scene loads; the two lists
    /// are created here, so record methods assume Init has run.
    /// </summary>
    public override void Init()
    {
        DontDestroyOnLoad(this);

        _chatRecords = new List<ChatRecord>(maxChatMessageCount);
        _chatRecordsBack = new List<ChatRecord>(maxChatMessageCount / 2);
    }

    /// <summary>
    /// Disabling the component tears the session down the same way an explicit disconnect does.
    /// </summary>
    void OnDisable()
    {
        disconnect();
    }

    /// <summary>
    /// 채팅 정보를 그대로 출력할 수 없으므로 알기 쉬운 형태로 변환해준다.
    /// </summary>
    public static string makeChatMessage(ChatRecord chatRecord)
    {
        // Example: prefix "[Guild]" plus nickname "Kai" and message "hi" gives "[Guild]Kai: hi",
        // with both coloured parts built from the Colors format strings.
        string prefix = makeChatPrefix(chatRecord);
        string nickname = string.Format(Colors.accountNameColor, chatRecord.fromAccountNickname);

        return string.Format("{0}{1}: {2}", prefix, nickname, chatRecord.message);
    }

    public static string makeChatPrefix(ChatRecord chatRecord)
    {
        // Channel colour and text are the default, so Channel, SystemMessage, DaySeparator and any
        // other type not listed below get the channel prefix.
        string prefixColor = Colors.channelChatPrefix;
        string key = "txt_ui_chat_channel_only";

        switch (chatRecord.chatMessageType)
        {
            case ChatMessageType.Whisper:
                prefixColor = Colors.whisperChatPrefix;
                key = "txt_ui_chat_whisper";
                break;
            case ChatMessageType.Guild:
                prefixColor = Colors.guildChatPrefix;
                key = "txt_ui_chat_guild";
                break;
            case ChatMessageType.Party:
                prefixColor = Colors.partyChatPrefix;
                key = "txt_ui_chat_party";
                break;
        }

        // The colour value is a format string whose slot takes the localized label.
        return string.Format(prefixColor, L10n.getText(key));
    }

    public void toggleChatDialog()
    {
        // Opens or closes by the last state reported through chatWindowOpened and
        // chatWindowClosed, not by querying the dialog.
        if (wasChatWindowOpened)
        {
            MonoSingleton<ChatDialogManager>.instance.closeChatDialog();
        }
        else
        {
            MonoSingleton<ChatDialogManager>.instance.gevOpenChatDialog();
        }
    }

    public void setCallback(IChatManagerCallback callback)
    {
        _callback = callback;
    }

    public void checkConnection()
    {
        // No chat connection is attempted before login, because tryToConnect needs the session id
        // from SessionManager.
        if (!MonoSingleton<SessionManager>.instance.isLoggedIn) {
            return;
        }

        if (isConnected) {
            return;
        }

        // A live session is left alone; otherwise any half-open session is torn down and a new one
        // started.
        tryToConnect();
    }

    /// <summary>
    /// Stops the watcher first so it cannot reconnect during teardown, then the callback pump, then
    /// closes the session and clears records, tables, flags and queued callbacks; _prevChannelId is
    /// kept so a following tryToConnect can rejoin that channel.
    /// </summary>
    public void disconnect()
    {
        if (_watchConnection != null) {
            StopCoroutine(_watchConnection);
            _watchConnection = null;
        }

        if (_callPendingCallbacks != null) {
            StopCoroutine(_callPendingCallbacks);
            _callPendingCallbacks = null;
        }

        if (_chatSession != null) {
            _chatSession.disconnect();
            _chatSession = null;
        }

        if (_chatRecords != null) {
            _chatRecords.Clear();
        }

        if (_chatRecordsBack != null) {
            _chatRecordsBack.Clear();
        }

        _lastMessageTime = DateTime.MinValue;

        // Appearance flags are cleared with the tables so the next setSquareAppearance or
        // setGuildAppearance call is sent again.
        clearChannelParticipants();
        _isSquareAppearing = false;

        clearGuildMembers();
        _isGuildAppearing = false;

        clearPendingCallbacks();

        _isChatChannelEntered = false;
        _isGuildChannelEntered = false;
    }

    public void changeChannel(string channel)
    {
        int channelId;

        try {
            // Convert.ToInt32 gives 0 for a null string and throws on text like "abc" or an
            // out-of-range number; both cases end as 0 and are ignored below.
            channelId = Convert.ToInt32(channel);
        } catch (Exception) {
            channelId = 0;
        }

        // Example: with the current channel 7, "7" and "0" return here, and "12" sends a select
        // request for channel 12 that chatChannelChanged later answers.
        if (channelId <= 0 || channelId == currentChannelId) {
            return;
        }

        _chatSession.sendSelectChannelMessage(channelId, localPlayerTransformOnSquare);
    }

    public void setRecommendedChannel()
    {
        _chatSession.sendRecommendChannelMessage(localPlayerTransformOnSquare);
    }

    public void removeChatRecords(ChatMessageType type)
    {
        // Filters both the unread queue and the history, so a record of that type is gone whether
        // or not it was displayed.
        _chatRecords.RemoveAll(chatRecord => chatRecord.chatMessageType == type);
        _chatRecordsBack.RemoveAll(chatRecord => chatRecord.chatMessageType == type);
    }

    public void setSquareAppearance(bool on, Transform playerTransform = null)
    {
        if (isConnected) {
            // Sends only when the state differs from the last one sent, so repeated calls with the
            // same value cost no traffic; while disconnected nothing is sent and the flag is not
            // changed.
            if (on != _isSquareAppearing) {
                _chatSession.setSquareAppearance(on);

                _isSquareAppearing = on;
            }

        }

        // The transform is stored even while disconnected, so it is ready for the next connect or
        // channel request.
        if (playerTransform != null) {
            if (localPlayerTransformOnSquare == null) {
                localPlayerTransformOnSquare = new ChatTransform();
            }

            localPlayerTransformOnSquare.set(playerTransform);
        }
    }

    public void moveTo(Vector3 position, Quaternion rotation)
    {
        if (isConnected) {
            _chatSession.sendMoveTo(position, rotation);

            // The local copy is updated only while a SquareManager exists; the server is told in
            // every connected case.
            if (MonoSingleton<SquareManager>.hasInstance()) {
                localPlayerTransformOnSquare.set(position, rotation);
            }
        }
    }

    public void evade(int angle, bool backward)
    {
        if (isConnected) {
            _chatSession.sendEvade(angle, backward);
        }
    }

    public void sendChatMessage(string msg)
    {
        // Null or empty text is dropped before any connection check.
        if (string.IsNullOrEmpty(msg)) {
            return;
        }

        if (isConnected) {
            _chatSession.sendChatMessage(msg);
        }
    }

    public void sendWhisperMessage(string msg, string toNickname)
    {
        if (string.IsNullOrEmpty(msg)) {
            return;
        }

        var account = Singleton<Account>.instance;
        string fromNickname = account.accountNick;
        // Whispering oneself is refused with a localized system notice and nothing is sent.
        if (toNickname == fromNickname) {
            addSystemMessage(L10n.getText("txt_msg_chat_not_self_whisper"), true);

            return;
        }

        AccountId accountId = account.id;
        AvatarId avatarId = account.activeAvatar.id;
        DataCode.Value avatarCode = account.activeAvatar.dataCode;
        // Sends the sender's account, nickname, active avatar id and avatar data code with the
        // text, so the receiver can show the sender without a lookup.
        _chatSession.sendWhisperMessage(accountId, fromNickname, avatarId, avatarCode, toNickname, msg);

        // Two seconds later checkWhisperTarget reports the target as unavailable unless a reply
        // has added the nickname to the whisper targets.
        StartCoroutine(checkWhisperTarget(toNickname));

        // For Whisper, createChatRecord returns a bare record stamped with the current channel, so
        // the names and avatar code are filled in here.
        var newChatRecord = createChatRecord(ChatMessageType.Whisper, accountId, msg);
        if (newChatRecord != null && newChatRecord.isValid()) {
            newChatRecord.fromAccountNickname = fromNickname;
            newChatRecord.fromAvatarCode = account.activeAvatar.dataCode;
            newChatRecord.toAccountNickname = toNickname;

            addChatRecord(newChatRecord);
        }
    }

    /// <summary>
    /// A raid party's chat goes through the match server to the lobby; the outgoing record is added at once.
    /// </summary>
    public void sendPartyChatMessage(string msg)
    {
        if (string.IsNullOrEmpty(msg)) {
            return;
        }

        // Goes out through the matching manager and not the chat session, so party chat works
        // without a chat connection.
        MonoSingleton<MatchingManager>.instance.chatSyncRaid(msg);

        var account = Singleton<Account>.instance;
        // The own record is queued at once, since the sender's text is not echoed back through
        // partyChatted.
        var newChatRecord = new ChatRecord(ChatMessageType.Party, msg, account.id);
        newChatRecord.fromAccountNickname = account.activeAvatar.name;
        newChatRecord.fromAvatarId = account.activeAvatar.id;
        newChatRecord.fromAvatarCode = account.activeAvatar.dataCode;
        addChatRecord(newChatRecord);
    }

    public void sendCampfireMessage(int campfireSlot, bool big)
    {
        if (isConnected) {
            _chatSession.sendCampfireMessage(campfireSlot, big);
        }
    }

    public void sendRaidPartyInvitationMessage(DataCode.Value raidCode, UInt64 lobbyKey, AccountId toAccountId)
    {
        var account = Singleton<Account>.instance;
        _chatSession.sendRaidPartyInvitationMessage(account.id, account.accountNick, raidCode, lobbyKey, toAccountId);
    }

    public void sendRaidPartyCancelInvitationMessage(AccountId toAccountId)
    {
        var account = Singleton<Account>.instance;
        _chatSession.sendRaidPartyCancelInvitationMessage(account.accountNick, toAccountId);
    }

    public void sendRaidPartyRejectMessage(DataCode.Value raidCode, AccountId toAccountId, InvitationRejectReason reason)
    {
        var account = Singleton<Account>.instance;
        _chatSession.sendRaidPartyRejectMessage(account.id, account.accountNick, raidCode, toAccountId, (int)reason);
    }

    public void sendFriendlyDualInvitationMessage(AccountId toAccountId)
    {
        var account = Singleton<Account>.instance;
        var avatar = account.activeAvatar;
        _chatSession.sendFriendlyDualInvitationMessage(account.id, account.accountNick, avatar.id, toAccountId);
    }

    public void sendFriendlyDualCancelInvitationMessage(AccountId toAccountId)
    {
        var account = Singleton<Account>.instance;
        _chatSession.sendFriendlyDualCancelInvitationMessage(account.accountNick, toAccountId);
    }

    public void sendFriendlyDualRejectMessage(AccountId toAccountId, InvitationRejectReason reason)
    {
        var account = Singleton<Account>.instance;
        _chatSession.sendFriendlyDualRejectMessage(account.id, account.accountNick, toAccountId, (int)reason);
    }

    public void sendFriendyDualAcceptMessage(AccountId toAccountId)
    {
        var account = Singleton<Account>.instance;
        var avatar = account.activeAvatar;
        _chatSession.sendFriendlyDualAcceptMessage(account.id, account.accountNick, avatar.id, toAccountId);
    }
    
    public void sendItemMessage(int itemRank, string itemName, string place)
    {
        // itemRank 3 gets its own colour tag and every other rank the default one; the tag is
        // passed to the localized text as its second argument.
        string rankColor = "[008000]";
        if (itemRank == 3) {
            rankColor = "[ff0000]";
        }

        // Arguments are the account nickname, the colour tag, the item name and the place, in that
        // order, and the text goes out as an ordinary channel message.
        string statusMessage = string.Format(L10n.getText("txt_msg_chat_gain_player"), Singleton<Account>.instance.accountNick, rankColor, itemName, place);
        sendChatMessage(statusMessage);
    }

    public void setGuildAppearance(bool on, Transform playerTransform = null)
    {
        if (isConnected) {
            // The guild counterpart of setSquareAppearance, with the same send-only-on-change rule
            // and storage of the transform.
            if (on != _isGuildAppearing) {
                _chatSession.setGuildAppearance(on);

                _isGuildAppearing = on;
            }

        }

        if (playerTransform != null) {
            if (localPlayerTransformOnGuild == null) {
                localPlayerTransformOnGuild = new ChatTransform();
            }

            localPlayerTransformOnGuild.set(playerTransform);
        }
    }

    public void sendGuildChatMessage(string msg)
    {
        if (string.IsNullOrEmpty(msg)) {
            return;
        }

        // Unlike sendChatMessage there is no connection check here; the session must exist.
        _chatSession.sendGuildChatMessage(msg);
    }

    public void leaveGuildChannel()
    {
        _chatSession.leaveGuildChannel();
    }

    public void guildMoveTo(Vector3 position, Quaternion rotation)
    {
        if (isConnected) {
            _chatSession.sendGuildMoveTo(position, rotation);

            // Guild position is stored only while a SquareManager exists, matching moveTo.
            if (MonoSingleton<SquareManager>.hasInstance()) {
                localPlayerTransformOnGuild.set(position, rotation);
            }
        }
    }

    /// <summary>
    /// Convenience method for Square
    /// </summary>
    public void addSystemMessage(string msg, bool shouldDisplyInMiniChat = true)
    {
        // Wraps the text in the system colour format; AccountId.invalid marks the record as having
        // no sender.
        var newChatRecord = new ChatRecord(ChatMessageType.SystemMessage, string.Format(Colors.chatSystmeMessage, msg), AccountId.invalid);
        newChatRecord.shouldDisplyInMiniChat = shouldDisplyInMiniChat;

        addChatRecord(newChatRecord);
    }

    /// <summary>
    /// Convenience method for Square
    /// </summary>
    public void addBonfireMessage(string msg, bool shouldDisplyInMiniChat = true)
    {
        // Same as addSystemMessage but with a fixed colour tag of its own instead of the system
        // colour.
        var newChatRecord = new ChatRecord(ChatMessageType.SystemMessage, string.Format("[ff8b24]{0}[-]", msg), AccountId.invalid);
        newChatRecord.shouldDisplyInMiniChat = shouldDisplyInMiniChat;
        addChatRecord(newChatRecord);
    }

    /// <summary>
    /// Convenience method for Square
    /// </summary>
    public void addUserMessage(string msg, bool shouldDisplyInMiniChat = true)
    {
        // Adds the text as a system record with no colouring, so any markup it carries is kept as
        // given.
        var newChatRecord = new ChatRecord(ChatMessageType.SystemMessage, msg, AccountId.invalid);
        newChatRecord.shouldDisplyInMiniChat = shouldDisplyInMiniChat;
        addChatRecord(newChatRecord);
    }

    public List<ChatRecord> getChatRecordsBack()
    {
        return _chatRecordsBack;
    }

    /// <summary>
    /// Removes and returns the oldest unread record, or null when the queue is empty; most records
    /// also move into the history.
    /// </summary>
    public ChatRecord getOldestChatMessage()
    {
        if (_chatRecords.Count == 0) {
            return null;
        }

        var chatRecord = _chatRecords[0];
        _chatRecords.RemoveAt(0);

        // The respawn marker is matched exactly, while the fishing markers are matched with
        // Contains because their senders append a rotation, fish code or text; all of them are
        // returned without entering the history.
        if (chatRecord.message == "/trespawn/t" || 
            chatRecord.message.Contains("/tfishingIdle/t") ||
            chatRecord.message.Contains("/tfishingUp/t") ||
            chatRecord.message.Contains("/tfishingBroadcast/t")) {
            return chatRecord;
        }

        // Guild GUI messages, of the history or the non-history kind, are likewise returned but
        // kept out of the history.
        if (ContentHelper.Guild.isContainsGuildGUIMessage(chatRecord.message)) {
            return chatRecord;
        }

        if (ContentHelper.Guild.isContainGuildGUIMessageNonHistoryType(chatRecord.message)) {
            return chatRecord;
        }

        _chatRecordsBack.Add(chatRecord);
        // Example: with maxChatMessageCount 100, adding the 101st record drops the one at index 0,
        // so the history never holds more than 100.
        if (_chatRecordsBack.Count > maxChatMessageCount) {
            _chatRecordsBack.RemoveAt(0);
        }

        return chatRecord;
    }

    public bool isChannelParticipating(AccountId accountId)
    {
        return _channelParticipants.ContainsKey(accountId);
    }

    public bool isChannelParticipating(AvatarId avatarId)
    {
        return _channelAvatars.ContainsKey(avatarId);
    }

    public Participant getChannelParticipant(AvatarId avatarId)
    {
        AccountId accountId = AccountId.invalid;
        // Two lookups are needed: avatar to account, then account to participant; a missing avatar
        // returns null at once.
        if (!_channelAvatars.TryGetValue(avatarId, out accountId)) {
            return null;
        }

        Participant participant = null;
        // Null when the account is not in the table.
        _channelParticipants.TryGetValue(accountId, out participant);

        return participant;
    }

    public bool isGuildParticipating(AccountId accountId)
    {
        return _guildMembers.ContainsKey(accountId);
    }

    public bool isGuildParticipating(AvatarId avatarId)
    {
        return _guildAvatars.ContainsKey(avatarId);
    }

    public Participant getGuildMember(AvatarId avatarId)
    {
        AccountId accountId = AccountId.invalid;
        if (!_guildAvatars.TryGetValue(avatarId, out accountId)) {
            return null;
        }

        Participant participant = null;
        _guildMembers.TryGetValue(accountId, out participant);

        return participant;
    }

    public void sendRespwanMessage()
    {
        sendChatMessage("/trespawn/t");
    }

    public void sendFishingStartMessage(float rotation)
    {
        sendChatMessage("/tfishingIdle/t" + rotation.ToString());
    }

    public void sendFishingUpMessage(int fishCode)
    {
        sendChatMessage("/tfishingUp/t" + fishCode.ToString());
    }

    public void sendFishingBroadcaset(string message)
    {
        sendChatMessage("/tfishingBroadcast/t" + message);
    }

    public void sendGuildGUIMessage(GuildHistory.HistoryType type, int guildId, string message)
    {
        string chatMessage = $"{Common.guildGUIMessages[(int)type]}{guildId},{message}";
        sendGuildChatMessage(chatMessage);
    }

    public void sendGuildGUIMessageNonHistoryType(GuildHistory.NonHistoryType type, int guildId, string message)
    {
        var chatMessage = $"{Common.guildGUIMessagesNonHistoryType[(int)type]}{guildId},{message}";
        sendGuildChatMessage(chatMessage);
    }

    public void updateUserInfo(AvatarId avatarId, OtherUserInfo userInfo)
    {
        // Stored only for avatars already present, so info for someone who has left is ignored;
        // Remove then Add replaces any older entry.
        if (isChannelParticipating(avatarId)) {
            _channelUserInfos.Remove(avatarId);
            _channelUserInfos.Add(avatarId, userInfo);
        }
    }

    public void updateGuildUserInfo(AvatarId avatarId, OtherUserInfo userInfo)
    {
        if (isGuildParticipating(avatarId)) {
            _guildUserInfos.Remove(avatarId);
            _guildUserInfos.Add(avatarId, userInfo);
        }
    }

    public void chatWindowOpened()
    {
        // Opening the window also clears the new-whisper flag and refreshes every chat indicator.
        wasChatWindowOpened = true;
        hasNewWhisper = false;

        updateChatNewFlag();
    }

    public void chatWindowClosed()
    {
        wasChatWindowOpened = false;
    }

    private void tryToConnect()
    {
        // Starts from a clean state; disconnect keeps _prevChannelId, so the channel used before a
        // drop is requested again.
        disconnect();

        var account = Singleton<Account>.instance;
        _chatSession = new ChatSession(account.id, this);
        // The request carries the login session id, the last square transform, which may be null,
        // and the channel to rejoin, or 0.
        _chatSession.connect(MonoSingleton<SessionManager>.instance.getSessionId(), localPlayerTransformOnSquare, _prevChannelId);
        _prevChannelId = 0;

        // disconnect has just cleared both handles, so both coroutines are started anew; when this
        // runs from watchConnection, the old watcher is replaced.
        if (_watchConnection == null) {
            _watchConnection = StartCoroutine(watchConnection());
        }

        if (_callPendingCallbacks == null) {
            _callPendingCallbacks = StartCoroutine(doCallPendingCallback());
        }
    }

    private void tryToEnterGuildChannel()
    {
        var account = Singleton<Account>.instance;
        // Players without a guild never enter a guild channel; the watcher keeps calling this, and
        // it returns here each time.
        if (!account.isGuildJoined()) {
            return;
        }

        if (_isGuildChannelEntered) {
            return;
        }

        // With no stored guild transform, a default ChatTransform is sent.
        var transform = localPlayerTransformOnGuild;
        if (transform == null) {
            transform = new ChatTransform();
        }

        var guild = account.guild;
        bool isInGuildHall = account.isInGuildHall;
        // Only requests entry; _isGuildChannelEntered becomes true when guildJoined arrives, until
        // then watchConnection may send the request again.
        _chatSession.enterGuildChannel(transform, (UInt64)guild.guildId, isInGuildHall);
    }

    private void sendWhisperResponse(AccountId toAccountId)
    {
        var account = Singleton<Account>.instance;
        var account_id = account.id;
        var nickname = account.accountNick;
        _chatSession.sendWhisperResponse(account_id, nickname, toAccountId);
    }

    private IEnumerator checkWhisperTarget(string toNickname)
    {
        // Two seconds gives the target time to reply through whisperResponsed, which adds its
        // nickname.
        yield return new WaitForSeconds(2f);

        if (!hasWhisperTarget(toNickname)) {
            addSystemMessage(string.Format(L10n.getText("txt_msg_chat_unavailable_whisper_target"), string.Format(Colors.accountNameColor, toNickname)), true);
        }
    }

    private void participantEntered(Participant p, int index)
    {
        // The local player is never kept as a participant.
        if (p.accountId == Singleton<Account>.instance.id) {
            return;
        }

        // Entries with avatar id 0 are skipped, so the avatar table is never keyed by 0.
        if ((UInt64)p.avatarId == 0) {
            return;
        }

        // Dictionary.Add throws on a key already present, so each account and avatar may be
        // announced only once between clears of the tables.
        _channelParticipants.Add(p.accountId, p);
        _channelAvatars.Add(p.avatarId, p.accountId);

        // User info is fetched asynchronously; the player is already counted as present before the
        // reply.
        MonoSingleton<SessionManager>.instance.getOtherUserInfoByAvatarId(p.avatarId, (requestResultCode, userInfo, retryCallback) => {
            if (SessionManager.isOK(requestResultCode)) {
                if (userInfo == null) {
                    return;
                }

                // Checked again because the player may have left, or the tables been cleared,
                // before the reply came.
                if (isChannelParticipating(p.accountId)) {
                    _channelUserInfos.Remove(p.avatarId);
                    _channelUserInfos.Add(p.avatarId, userInfo);

                    // Square callbacks fire only outside the guild hall; index is the player's
                    // position in the join list, 0 for a single join.
                    if (_callback != null && !Singleton<Account>.instance.isInGuildHall) {
                        _callback.onAvatarEntered(userInfo, index);
                    }
                }
            } else {
                MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
            }
        });
    }

    private void guildMemberEntered(Participant p, int index)
    {
        if (p.accountId == Singleton<Account>.instance.id) {
            return;
        }

        _guildMembers.Add(p.accountId, p);
        _guildAvatars.Add(p.avatarId, p.accountId);

        MonoSingleton<SessionManager>.instance.getOtherUserInfoByAvatarId(p.avatarId, (requestResultCode, userInfo, retryCallback) => {
            if (SessionManager.isOK(requestResultCode)) {
                if (userInfo == null) {
                    return;
                }

                if (isGuildParticipating(p.accountId)) {
                    _guildUserInfos.Remove(p.avatarId);
                    _guildUserInfos.Add(p.avatarId, userInfo);

                    if (_callback != null && Singleton<Account>.instance.isInGuildHall) {
                        _callback.onAvatarEntered(userInfo, index);
                    }
                }
            } else {
                MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
            }
        });
    }

    private void addPendingCallback(Action callback)
    {
        // The lock lets events be queued from any thread while the coroutine drains the list.
        lock (_lockObject) {
            _pendingCallbacks.Add(callback);
        }
    }

    /// <summary>
    /// A throwing callback is logged and the rest of the batch still runs before the list is cleared.
    /// </summary>
    private void callPendingCallbacks()
    {
        lock (_lockObject) {
            // The count is read once before the loop, so only the entries present when the loop
            // starts are run before the list is cleared.
            for (int i = 0, count = _pendingCallbacks.Count; i < count; ++i) {
                var callback = _pendingCallbacks[i];
                try {
                    callback();
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }

            _pendingCallbacks.Clear();
        }
    }

    private void clearPendingCallbacks()
    {
        lock (_lockObject) {
            _pendingCallbacks.Clear();
        }
    }

    private ChatRecord createChatRecord(ChatMessageType messageType, AccountId accountId, string msg, MultiPlayUserInfo userInfo=null)
    {
        var newChatRecord = new ChatRecord(messageType, msg, accountId);
        // Stamped with the current channel, which is 0 while disconnected.
        newChatRecord.channelId = currentChannelId;

        // Channel and Guild records need a known sender: the local player or someone in the
        // matching table; otherwise null is returned and the caller drops the message.
        if (messageType == ChatMessageType.Channel || messageType == ChatMessageType.Guild) {
            // The local player's own messages are named from the account, since the player is
            // never stored as a participant.
            if (accountId == Singleton<Account>.instance.id) {
                newChatRecord.fromAccountNickname = Singleton<Account>.instance.accountNick;
                newChatRecord.fromAvatarId = Singleton<Account>.instance.activeAvatar.id;
                newChatRecord.fromAvatarCode = Singleton<Account>.instance.activeAvatar.dataCode;

                return newChatRecord;
            }

            Participant participant = null;
            if (messageType == ChatMessageType.Channel) {
                participant = getChannelParticipant(accountId);
            } else {
                participant = getGuildMember(accountId);
            }

            // Example: a guild message from an account that has not yet been announced finds no
            // member and falls through to the null return.
            if (participant != null) {
                newChatRecord.fromAccountNickname = participant.accountNickname;
                newChatRecord.fromAvatarId = participant.avatarId;
                newChatRecord.fromAvatarCode = participant.avatarCode;

                return newChatRecord;
            }
        } else if (messageType == ChatMessageType.Party) {
            // Party records take their name, avatar id and code from userInfo, so userInfo must
            // not be null for this type; partyChatted checks that.
            newChatRecord.fromAccountNickname = userInfo.avatarInfo.name;
            newChatRecord.fromAvatarId = userInfo.avatarInfo.asAvatarId;
            newChatRecord.fromAvatarCode = userInfo.avatarInfo.playerDataCode;

            return newChatRecord;
        } else if (messageType == ChatMessageType.Whisper) {
            // Whisper records are returned bare and the callers set the names.
            return newChatRecord;
        }

        // Any other type, such as SystemMessage or DaySeparator, is not built here and yields
        // null.
        return null;
    }

    private void clearChannelParticipants()
    {
        _channelParticipants.Clear();
        _channelUserInfos.Clear();
        _channelAvatars.Clear();
    }

    private void clearGuildMembers()
    {
        _guildMembers.Clear();
        _guildUserInfos.Clear();
        _guildAvatars.Clear();
    }

    private void updateGuildChatHistory(List<GuildChannelInfo.GuildChatEntry> chatHistory)
    {
        // Walking backwards keeps the indices still to be visited valid while guild records are
        // removed, so the history below replaces them.
        for (int i = _chatRecords.Count - 1; i >= 0; --i) {
            var chatRecord = _chatRecords[i];
            if (chatRecord.isGuildMessage()) {
                _chatRecords.RemoveAt(i);
            }
        }

        for (int i = 0, iCount = chatHistory.Count; i < iCount; ++i) {
            GuildChannelInfo.GuildChatEntry guildChatEntry = chatHistory[i];

            var newChatRecord = new ChatRecord(ChatMessageType.Guild, guildChatEntry.content, guildChatEntry.accountId);
            // Guild campfire non-history messages are left out of the replay.
            if (isAllowedGuildHistoryMessage(newChatRecord) == false) {
                continue;
            }

            newChatRecord.fromAccountNickname = guildChatEntry.username;
            newChatRecord.fromAvatarId = guildChatEntry.avatarId;
            newChatRecord.fromAvatarCode = guildChatEntry.playerCode;
            // The original send time is kept so day separators and ordering follow the history and
            // not the arrival time.
            newChatRecord.at = guildChatEntry.time;
            newChatRecord.isHistory = true;

            // Goes through addChatRecord, so separators may be inserted between history entries
            // from different days.
            addChatRecord(newChatRecord);
        }

        // The open dialog is refreshed only when history actually arrived.
        if (chatHistory.Count > 0) {
            var chatDlgCtrl = MonoSingleton<ChatDialogManager>.instance.chatDlgCtrl;
            if (chatDlgCtrl != null && chatDlgCtrl.enabled) {
                chatDlgCtrl.refreshChatMessages();
            }
        }
    }

    private void updateWhisperTargets()
    {
        var targets = Singleton<AccountSettingManager>.instance.setting.whisperTargets;
        // Copied first because the settings may hold this very list, as addWhisperTarget stores
        // it, and clearing it would also empty the source.
        List<string> copy = targets != null ? new List<string>(targets) : null;

        // A null list in the settings leaves no whisper targets.
        _whisperTargets.Clear();

        if (copy != null) {
            _whisperTargets.AddRange(copy);
        }
    }

    private void updateChatNewFlag()
    {
        if (MonoSingleton<DialogMenuManager>.hasInstance()) {
            MonoSingleton<DialogMenuManager>.instance.gameInfoUI.updateChat();
        }

        if (DialogLobby.instance != null) {
            DialogLobby.instance.updateChat();
        }

        if (MonoSingleton<HudController>.hasInstance()) {
            MonoSingleton<HudController>.instance.updateChatNewFlag();
        }
    }

    private void addWhisperTarget(AccountId toAccountId, string toNickname)
    {
        if (hasWhisperTarget(toNickname)) {
            return;
        }

        // Example: with eight targets already stored, the count 8 is above 7, so the oldest is
        // removed before the new one is added, keeping eight.
        if (_whisperTargets.Count > 7) {
            _whisperTargets.RemoveAt(0);
        }

        _whisperTargets.Add(toNickname);

        AccountSettingManager accountSettingManager = Singleton<AccountSettingManager>.instance;
        // The settings get the same list object, not a copy, and are saved straight away.
        accountSettingManager.setting.whisperTargets = _whisperTargets;
        accountSettingManager.save(false);
    }

    private void addChatRecord(ChatRecord record)
    {
        // A separator, if needed, goes in before the record it precedes.
        addChatSeparatorIfDayChanged(record);

        _chatRecords.Add(record);

        // Records added straight to _chatRecords by the incoming chat handlers skip this method,
        // so they neither move this time nor get a separator.
        _lastMessageTime = record.at;
    }

    private void addChatSeparatorIfDayChanged(ChatRecord record)
    {
        if (_chatRecords.Count > 0) {
            // Only month and day are compared. Example: last record on March 31 at 23:59, new one
            // on April 1 at 00:01, so a separator dated April 1 is added first; with an empty
            // queue no separator is added.
            if (_lastMessageTime.Month != record.at.Month || _lastMessageTime.Day != record.at.Day) {
                ChatRecord daySeparator = createDaySeparator(record.at);
                _chatRecords.Add(daySeparator);
            }
        }
    }

    private bool isAllowedGuildHistoryMessage(ChatRecord record)
    {
        // Only showGuildCampfireMsg is rejected; other non-history types and ordinary text pass.
        GuildHistory.NonHistoryType messageType = ContentHelper.Guild.getGuildMessageTypeNonHistoryType(record.message);
        if (messageType != GuildHistory.NonHistoryType.none) {
            if (messageType == GuildHistory.NonHistoryType.showGuildCampfireMsg) {
                return false;
            }            
        }

        return true;
    }

    private ChatRecord createDaySeparator(DateTime time)
    {
        var record = new ChatRecord(ChatMessageType.DaySeparator, string.Empty, AccountId.invalid);
        // Separators are kept out of the mini chat and carry the date of the record that follows
        // them.
        record.shouldDisplyInMiniChat = false;
        record.at = time;

        return record;
    }

    private bool hasWhisperTarget(string toNickname)
    {
        // Nickname comparison is exact and case-sensitive.
        return _whisperTargets.Exists(nickname => nickname == toNickname);
    }

    private Participant getChannelParticipant(AccountId accountId)
    {
        Participant participant = null;
        _channelParticipants.TryGetValue(accountId, out participant);

        return participant;
    }

    private Participant getGuildMember(AccountId accountId)
    {
        Participant participant = null;
        _guildMembers.TryGetValue(accountId, out participant);

        return participant;
    }

    private IEnumerator watchConnection()
    {
        // One WaitForSeconds is built and reused on every pass.
        var waiting = new WaitForSeconds(reconnectInterval);

        while (true) {
            yield return waiting;

            if (_chatSession != null) {
                // A connection attempt in progress is never interrupted.
                if (_chatSession.isConnecting) {
                    continue;
                }

                if (_chatSession.isConnected) {
                    // Once connected, guild entry is retried each pass until guildJoined arrives,
                    // but only after the square channel join list has been received.
                    if (_isChatChannelEntered) {
                        if (!_isGuildChannelEntered) {
                            tryToEnterGuildChannel();
                        }
                    }

                    continue;
                }
            }

            // No reconnect is tried while a PlayManager exists; the check is repeated on the next
            // pass.
            if (MonoSingleton<PlayManager>.hasInstance()) {
                continue;
            }

            // Reached when there is no session or it has dropped; this restarts both coroutines.
            tryToConnect();
        }
    }

    private IEnumerator doCallPendingCallback()
    {
        while (true) {
            // Yielding null resumes once per frame, so queued events run on the coroutine's frame
            // loop.
            yield return null;

            callPendingCallbacks();
        }
    }
    #region Implementations of IChatSessionCallback

    public virtual void chatError(ChatCode code)
    {
        // Every handler below defers its work this way; the captured arguments are used when the
        // batch runs.
        addPendingCallback(delegate() {
            string systemMessage = string.Empty;
            // Codes without a case leave the text empty, so no system message is added, but
            // _callback.onChatError still runs.
            switch (code) {
                case ChatCode.sessionNotFound:
                    systemMessage = L10n.getText("txt_msg_chat_error_session");
                    break;
                case ChatCode.accountNotFound:
                    systemMessage = L10n.getText("txt_msg_chat_error_account");
                    break;
                case ChatCode.chatServerDown:
                case ChatCode.fatalError:
                    systemMessage = L10n.getText("txt_msg_chat_error_chatserver");
                    break;
                case ChatCode.invalidChannel:
                    systemMessage = L10n.getText("txt_msg_chat_error_invalid");
                    break;
                case ChatCode.sameChannel:
                    systemMessage = L10n.getText("txt_msg_chat_error_same");
                    break;
                case ChatCode.fullChannel:
                    systemMessage = L10n.getText("txt_msg_chat_error_full");
                    break;
            }

            if (!string.IsNullOrEmpty(systemMessage)) {
                // Error notices are kept out of the mini chat.
                addSystemMessage(systemMessage, false);
            }

            if (_callback != null) {
                _callback.onChatError(code);
            }
        });
    }

    public virtual void chatConnected()
    {
        addPendingCallback(delegate() {
            // The notice is formatted with currentChannelId as it is when the batch runs.
            addSystemMessage(string.Format(L10n.getText("txt_msg_chat_connected_1"), currentChannelId), true);
            clearChannelParticipants();
            clearGuildMembers();

            var account = Singleton<Account>.instance;
            bool isInGuildHall = account.isInGuildHall;
            bool hasSquareManager = MonoSingleton<SquareManager>.hasInstance();
            // Appearance flags are set to what the current scene implies: square appearance
            // outside the guild hall, guild appearance inside it, neither without a SquareManager.
            _isSquareAppearing = hasSquareManager && !isInGuildHall;
            _isGuildAppearing = hasSquareManager && isInGuildHall;

            if (_callback != null) {
                _callback.onChannelChanged();
            }

            updateWhisperTargets();
            
            // Remembered so a later reconnect asks for this same channel.
            _prevChannelId = currentChannelId;
        });
    }

    public virtual void chatDisconnected()
    {
        // Events still queued from the lost connection are dropped before the disconnect notice is
        // queued, so they cannot run against the reset tables.
        clearPendingCallbacks();

        addPendingCallback(delegate() {
            addSystemMessage(L10n.getText("txt_msg_chat_disconnected"), true);
            clearChannelParticipants();
            clearGuildMembers();
            _isSquareAppearing = false;
            _isGuildAppearing = false;
            // Clearing both entered flags makes watchConnection, after reconnecting, wait for a
            // new join list before trying the guild channel again.
            _isChatChannelEntered = false;
            _isGuildChannelEntered = false;
            if (_callback != null) {
                _callback.onDisconnected();
            }
        });
    }

    public virtual void chatChannelChanged(bool isSucceeded)
    {
        addPendingCallback(delegate() {
            // Channel participants are cleared whether or not the switch worked; guild members are
            // kept.
            clearChannelParticipants();

            var account = Singleton<Account>.instance;
            bool isInGuildHall = account.isInGuildHall;
            bool hasSquareManager = MonoSingleton<SquareManager>.hasInstance();
            _isSquareAppearing = hasSquareManager && !isInGuildHall;

            if (isSucceeded) {
                addSystemMessage(string.Format(L10n.getText("txt_msg_chat_change_channel_1"), currentChannelId), true);

                // Only a successful switch updates the channel to rejoin after a drop.
                _prevChannelId = currentChannelId;
            } else {
                addSystemMessage(L10n.getText("txt_msg_chat_change_full"), true);
            }

            if (_callback != null) {
                _callback.onChannelChanged();
            }
        });
    }

    public virtual void chatSystemMessage(string msg)
    {
        addPendingCallback(delegate() {
            addSystemMessage(msg, true);
        });
    }

    public virtual void chatJoined(List<Participant> ps)
    {
        addPendingCallback(delegate() {
            // Marks the square channel as joined, which allows guild entry both below and in
            // watchConnection.
            _isChatChannelEntered = true;

            for (int i = 0, count = ps.Count; i < count; ++i) {
                Participant p = ps[i];
                // Each player's index in the list is passed on to the entered callback.
                participantEntered(p, i);
            }

            // Guild entry is tried straight after the join list instead of waiting for the next
            // watchConnection pass.
            tryToEnterGuildChannel();
        });
    }

    public virtual void chatJoined(Participant p)
    {
        addPendingCallback(delegate() {
            // A single arrival is reported with index 0.
            participantEntered(p, 0);
        });
    }

    public virtual void chatLeft(AccountId accountId)
    {
        addPendingCallback(delegate() {
            Participant p;
            // Unknown accounts are ignored; the avatar id needed to clean the other two tables
            // comes from the stored participant.
            if (!_channelParticipants.TryGetValue(accountId, out p)) {
                return;
            }

            _channelParticipants.Remove(accountId);
            _channelUserInfos.Remove(p.avatarId);
            _channelAvatars.Remove(p.avatarId);

            if (_callback != null && !Singleton<Account>.instance.isInGuildHall) {
                _callback.onAvatarLeft(p);
            }
        });
    }

    public virtual void chatted(ChatMessageInfo message)
    {
        addPendingCallback(delegate() {
            // Messages from senders not yet in the table get no record and are dropped.
            var newChatRecord = createChatRecord(ChatMessageType.Channel, message.accountId, message.content);
            if (newChatRecord != null && newChatRecord.isValid()) {
                _chatRecords.Add(newChatRecord);
            }
        });
    }

    public virtual void whispered(WhisperMessageInfo message)
    {
        addPendingCallback(delegate() {
            // Whispers are broadcast to others, so ones not addressed to this player's nickname
            // are ignored.
            if (string.IsNullOrEmpty(message.toNickname) || (message.toNickname != Singleton<Account>.instance.accountNick)) {
                return;
            }

            // The reply is sent before the record is made; it is what lets the sender's two-second
            // check find this player as a target.
            sendWhisperResponse(message.accountIdFrom);

            var newChatRecord = createChatRecord(ChatMessageType.Whisper, message.accountIdFrom, message.content);
            if (newChatRecord != null && newChatRecord.isValid()) {
                newChatRecord.fromAccountNickname = message.fromNickname;
                newChatRecord.fromAvatarId = message.avatarIdFrom;
                newChatRecord.fromAvatarCode = message.avatarCodeFrom;
                _chatRecords.Add(newChatRecord);
            }

            // The flag rises only while the window is closed; with the window open it is cleared.
            hasNewWhisper = !wasChatWindowOpened;
            updateChatNewFlag();
        });
    }

    public virtual void whisperResponsed(WhisperResponseInfo message)
    {
        addPendingCallback(delegate() {
            // Replies meant for another account are ignored.
            if ((message.accountIdTo != Singleton<Account>.instance.id)) {
                return;
            }

            // Adding the replier as a target is what checkWhisperTarget in sendWhisperMessage
            // waits for.
            addWhisperTarget(message.accountIdFrom, message.fromNickname);
        });
    }

    public virtual void campfired(AccountId accountId, int slot, bool big)
    {
        addPendingCallback(delegate() {
            if (_callback != null) {
                // Campfires from unknown accounts or while in the guild hall are not reported.
                Participant p = getChannelParticipant(accountId);
                if (p != null && !Singleton<Account>.instance.isInGuildHall) {
                    _callback.onCampfired(p, slot, big);
                }
            }
        });
    }

    public virtual void invited(InvitationMessageInfo info)
    {
        addPendingCallback(delegate() {
            // Each invitation, cancel and reject handler below ignores messages whose target
            // account is not this player.
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }

            InvitationMark.invited(info);
        });
    }

    public virtual void inviteCancelled(InvitationMessageInfo info)
    {
        addPendingCallback(delegate() {
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }

            InvitationMark.inviteCancelled(info.fromNickname);
        });
    }

    public virtual void rejected(RejectMessageInfo info)
    {
        addPendingCallback(delegate() {
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }

            InvitationMark.inviteRejected(info);
        });
    }

    public virtual void dualInvited(InvitationMessageInfo info)
    {
        addPendingCallback(delegate() {
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }

            InvitationMark.dualInvited(info);
        });
    }

    public virtual void dualInviteCancelled(InvitationMessageInfo info)
    {
        addPendingCallback(delegate() {
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }

            InvitationMark.dualInviteCancelled(info.fromNickname);
        });
    }

    public virtual void dualRejected(RejectMessageInfo info)
    {
        addPendingCallback(delegate() {
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }
            
            // The friendly duel handlers act only when a FriendlyDualRequester exists.
            if (FriendlyDualRequester.instance != null) {
                FriendlyDualRequester.instance.inviteRejected(info);
            }
        });
    }

    public virtual void dualAccepted(AcceptMessageInfo info)
    {
        addPendingCallback(delegate() {
            if (info.accountIdTo != Singleton<Account>.instance.id) {
                return;
            }
            
            if (FriendlyDualRequester.instance != null) {
                FriendlyDualRequester.instance.inviteAccepted(info);
            }
        });
    }

    public virtual void movedTo(AvatarId avatarId, Vector3 position)
    {
        addPendingCallback(delegate() {
            // Looked up by avatar through the two channel tables; movement of unknown avatars is
            // dropped before the stored position changes.
            var participant = getChannelParticipant(avatarId);
            if (participant != null) {
                participant.setPosition(position);

                if (_callback != null && !Singleton<Account>.instance.isInGuildHall) {
                    _callback.onAvatarMovedTo(avatarId, position);
                }
            }
        });
    }

    public virtual void evaded(AvatarId avatarId, int angle, bool backward)
    {
        addPendingCallback(delegate() {
            // Evades are passed on without checking that the avatar is a known participant.
            if (_callback != null && !Singleton<Account>.instance.isInGuildHall) {
                _callback.onAvatarEvaded(avatarId, angle, backward);
            }
        });
    }

    public virtual void transformSynced(List<AccountChatTransform> transforms)
    {
        addPendingCallback(delegate() {
            for (int i = 0, count = transforms.Count; i < count; ++i) {
                AccountChatTransform accountTransform = transforms[i];
                // Entries for accounts not in the channel table are skipped and the rest still
                // apply.
                var participant = getChannelParticipant(accountTransform.accountId);
                if (participant != null) {
                    participant.setTransform(accountTransform.transform);

                    if (_callback != null && !Singleton<Account>.instance.isInGuildHall) {
                        _callback.onAvatarTransformSynced(participant.avatarId, accountTransform.transform.getPosition(), accountTransform.transform.getRotation());
                    }
                }
            }
        });
    }
    #endregion

    #region Implementations of IGuildChatCallback
    public virtual void guildJoined(GuildChannelInfo channelInfo)
    {
        addPendingCallback(delegate() {
            addSystemMessage(L10n.getText("txt_msg_chat_guild_connected"), true);
            clearGuildMembers();

            // The flag is set on the server's confirmation, which stops watchConnection from
            // sending more entry requests.
            _isGuildChannelEntered = true;

            var account = Singleton<Account>.instance;
            bool isInGuildHall = account.isInGuildHall;
            bool hasSquareManager = MonoSingleton<SquareManager>.hasInstance();
            // Guild appearance is recomputed from the current scene on each guild join.
            _isGuildAppearing = hasSquareManager && isInGuildHall;

            for (int i = 0, count = channelInfo.users.Count; i < count; ++i) {
                Participant p = channelInfo.users[i];
                // Members are registered before the history is replayed, so the replay does not
                // depend on them.
                guildMemberEntered(p, i);
            }

            // Guild records still unread are replaced by the server's history.
            updateGuildChatHistory(channelInfo.chatHistory);
        });
    }

    public virtual void guildLeft()
    {
        addPendingCallback(delegate() {
            // Clearing the flag lets watchConnection request guild entry again.
            _isGuildChannelEntered = false;
        });
    }

    public virtual void guildMemberJoined(Participant p)
    {
        addPendingCallback(delegate() {
            guildMemberEntered(p, 0);
        });
    }

    public virtual void guildMemberLeft(AccountId accountId)
    {
        addPendingCallback(delegate() {
            Participant p;
            // Mirrors chatLeft for the guild tables; the callback fires only inside the guild
            // hall.
            if (!_guildMembers.TryGetValue(accountId, out p)) {
                return;
            }

            _guildMembers.Remove(accountId);
            _guildUserInfos.Remove(p.avatarId);
            _guildAvatars.Remove(p.avatarId);

            if (_callback != null && Singleton<Account>.instance.isInGuildHall) {
                _callback.onAvatarLeft(p);
            }
        });
    }

    public virtual void guildChatted(ChatMessageInfo message)
    {
        addPendingCallback(delegate() {
            // Same rule as chatted: senders not in the guild table, other than the local player,
            // get no record.
            var newChatRecord = createChatRecord(ChatMessageType.Guild, message.accountId, message.content);
            if (newChatRecord != null && newChatRecord.isValid()) {
                _chatRecords.Add(newChatRecord);
            }
        });
    }

    public virtual void guildMovedTo(AvatarId avatarId, Vector3 position)
    {
        addPendingCallback(delegate() {
            // Guild movement is looked up and reported like movedTo, but only inside the guild
            // hall.
            var guildMemberParticipant = getGuildMember(avatarId);
            if (guildMemberParticipant != null) {
                guildMemberParticipant.setPosition(position);

                if (_callback != null && Singleton<Account>.instance.isInGuildHall) {
                    _callback.onAvatarMovedTo(avatarId, position);
                }
            }
        });
    }

    public virtual void guildTransformSynced(List<AccountChatTransform> transforms)
    {
        addPendingCallback(delegate() {
            for (int i = 0, count = transforms.Count; i < count; ++i) {
                AccountChatTransform accountTransform = transforms[i];
                var guildMemberParticipant = getGuildMember(accountTransform.accountId);
                if (guildMemberParticipant != null) {
                    guildMemberParticipant.setTransform(accountTransform.transform);

                    if (_callback != null && Singleton<Account>.instance.isInGuildHall) {
                        // Per-entry lookup as in transformSynced; members not in the guild table
                        // are skipped.
                        _callback.onAvatarTransformSynced(guildMemberParticipant.avatarId, accountTransform.transform.getPosition(),
                            accountTransform.transform.getRotation());
                    }
                }
            }
        });
    }

    public virtual void guildServerDown()
    {
        addPendingCallback(delegate() {
            // Only the guild flag is cleared; the square channel and its session stay as they are.
            _isGuildChannelEntered = false;
            addSystemMessage(L10n.getText("txt_msg_chat_guild_disconnected"), true);
        });
    }

    public virtual bool shouldAppear()
    {
        // Appearance is asked for only while a callback receiver is registered.
        return _callback != null;
    }

    #endregion

    public void partyChatted(AvatarId avatarId, string message)
    {
        var multiMgr = MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance;
        MultiPlayUserInfo userInfo = null;
        // User info comes from the multiplayer manager while it is connected, and from the raid
        // party manager otherwise.
        if (multiMgr.isConnected) {
            userInfo = multiMgr.getGameUserInfo(avatarId);
        } else {
            userInfo = MonoSingleton<MultiPlayRaidManager>.instance.getPartyUserInfo(avatarId);
        }

        // A sender found in neither source is dropped, which also keeps createChatRecord from
        // getting a null userInfo for a Party record.
        if (userInfo == null) {
            return;
        }

        var newChatRecord = createChatRecord(ChatMessageType.Party, userInfo.accountId, message, userInfo);
        if (newChatRecord != null && newChatRecord.isValid()) {
            // Added straight to the unread queue, like the other incoming chat, without a day
            // separator check.
            _chatRecords.Add(newChatRecord);
        }
    }
}

}
