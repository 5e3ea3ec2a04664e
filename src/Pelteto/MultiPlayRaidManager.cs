/*
 * Keeps the client-side state of one raid party lobby and connects it to MatchingManager events
 * and the lobby dialog. createRaidLobby and enterRaidLobby both go through openLobby, which resets
 * the state, installs the event handlers, connects if needed, sends the make or join request and
 * opens the dialog. Member joins and kicks update the member map and refresh the dialog. A
 * room-info event means matching has succeeded and hands the room to the multiplayer manager for
 * login. The dialog reports when it opens and closes, and closing it outside a raid cancels on the
 * match server and forgets the raid.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The multiplayer raid party lobby: made or joined on the match server, with its members,
    /// invitations and matching. The lobby dialog talks back through IMultiPlayRaidManagerCallback.
    /// </summary>
    public class MultiPlayRaidManager : MonoSingleton<MultiPlayRaidManager>, IMultiPlayRaidManagerCallback
    {
        /// <summary>
        /// Invalid means no lobby is held; isConnected and lobbyDialogClosed both depend on this
        /// value.
        /// </summary>
        private DataCode.Value _raidCode = DataCode.Value.Invalid;
        /// <summary>
        /// Zero for a lobby this client creates; otherwise the key given when joining another
        /// player's lobby. This key is also the one sent in invitations.
        /// </summary>
        private UInt64 _lobbyKey;
        private DialogMultiPlayRaidLobby _lobby;
        /// <summary>
        /// Members by avatar; a repeated join for the same avatar overwrites its entry.
        /// </summary>
        private Dictionary<AvatarId, MultiPlayUserInfo> _members = new Dictionary<AvatarId, MultiPlayUserInfo>();
        /// <summary>
        /// Accounts invited but not yet joined or rejected; rejections from any other account are
        /// ignored.
        /// </summary>
        private HashSet<AccountId> _invitedAccounts = new HashSet<AccountId>();
        /// <summary>
        /// The matching box while party matching runs, otherwise null.
        /// </summary>
        private MultiPlayRaidPartyMatcher _matcher;

        public bool isConnected
        {
            // True only when a raid is chosen and the match-server connection is live.
            get { return _raidCode != DataCode.Value.Invalid && MonoSingleton<MatchingManager>.instance.isConnected(); }
        }

        public void createRaidLobby(DataCode.Value raidCode)
        {
            Account account = Account.instance;
            // The account is captured at call time; the request itself may run later, once the
            // connection is up.
            openLobby(raidCode, 0, () => MonoSingleton<MatchingManager>.instance.makeSyncRaidLobby(account.id, account.activeAvatar.id, raidCode));
        }

        public void enterRaidLobby(DataCode.Value raidCode, AccountId lobbyMasterId, UInt64 lobbyKey)
        {
            Account account = Account.instance;
            openLobby(raidCode, lobbyKey, () => MonoSingleton<MatchingManager>.instance.joinSyncRaid(account.id, account.activeAvatar.id, raidCode, lobbyMasterId, lobbyKey));
        }

        /// <summary>
        /// Reopens the lobby dialog when a lobby is still held, e.g. after coming back from a raid.
        /// </summary>
        public void restoreRaidLobby()
        {
            // The dialog is opened only when none is open, so repeated calls do not stack dialogs.
            if (isConnected && _lobby == null)
            {
                MonoSingleton<DialogMenuManager>.instance.openRaidPartyLobby(this);
            }
        }

        public void invitationRejected(RejectMessageInfo info)
        {
            // Remove also serves as the check: an account not in the set shows no message.
            if (!_invitedAccounts.Remove(info.asFromAccountId))
            {
                return;
            }
            // The text for this key is filled with the rejecting player's nickname at {0}.
            MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_raid_invite_rejected"), info.fromNickname));
        }

        public MultiPlayUserInfo getPartyUserInfo(AvatarId avatarId)
        {
            MultiPlayUserInfo info = null;
            // Null when the avatar is not a member.
            _members.TryGetValue(avatarId, out info);
            return info;
        }

        void openLobby(DataCode.Value raidCode, UInt64 lobbyKey, Action request)
        {
            // State from any earlier lobby is dropped before the new request goes out.
            _raidCode = raidCode;
            _lobbyKey = lobbyKey;
            _members.Clear();
            _invitedAccounts.Clear();

            // Unsubscribing first means that reopening a lobby never adds memberJoined twice to
            // this multicast event.
            MatchingManager.onRaidLobbyJoined -= memberJoined;
            MatchingManager.onRaidLobbyJoined += memberJoined;
            // These are plain assignments, so they replace any handler that other code had set on
            // MatchingManager.
            MatchingManager.onRaidLobbyKicked = memberKicked;
            MatchingManager.onRaidLobbyChat = memberChatted;
            MatchingManager.onRoomInfo = raidStarted;
            MatchingManager.onError = matchingRefused;
            MatchingManager matching = MonoSingleton<MatchingManager>.instance;
            if (matching.isConnected())
            {
                request();
            }
            else
            {
                // When not yet connected, the make or join request is deferred to the connected
                // callback.
                MatchingManager.onConnected = request;
                matching.connect();
            }
            // The dialog opens at once, before the server has answered; members arrive later
            // through memberJoined.
            MonoSingleton<DialogMenuManager>.instance.openRaidPartyLobby(this);
        }

        void memberJoined(MultiPlayUserInfo info)
        {
            // The avatar id is cast to AvatarId so the map is keyed the same way as kicks and
            // lookups.
            _members[(AvatarId)info.avatarInfo.avatarId] = info;
            // A joiner is no longer pending, so a later rejection from that account shows nothing.
            _invitedAccounts.Remove(info.accountId);
            updateLobby();
        }

        void memberKicked(RaidKickMember info)
        {
            _members.Remove(info.avatarId);
            updateLobby();
        }

        void memberChatted(RaidLobbyChat info)
        {
            MonoSingleton<ChatManager>.instance.partyChatted(info.avatarId, info.msg);
        }

        void updateLobby()
        {
            if (_lobby != null)
            {
                // The dialog gets a new list copied from the map, not the map's own collection.
                _lobby.updateMembers(new List<MultiPlayUserInfo>(_members.Values));
            }
        }

        // The party starts: the game room of the raid's first scene.
        void raidStarted(MultiPlayRoomInfo room)
        {
            // The matching box is closed before the game-server login starts.
            closeMatcher();
            RaidTemplate raid = RaidTable.instance.getTemplate(_raidCode);
            // The room's address, port, id and secret go to the game-server login, which starts at
            // the first scene in the raid's scene list; that list must not be empty.
            MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.login(room.address, room.port, room.roomId, room.secret, StageType.Value.MultiPlayRaid, raid.sceneCodeList[0]);
        }

        void matchingRefused(ErrorResult error)
        {
            // On an error the box closes and the lobby returns to its start state before the error
            // text is shown.
            closeMatcher();
            if (_lobby != null)
            {
                _lobby.showMatching(false);
            }
            MatchingManager.showMatchingErrorMessage(error.asErrorDataCode);
        }

        //------------------------ IMultiPlayRaidManagerCallback ------------------------
        public void lobbyDialogOpened(DialogMultiPlayRaidLobby lobby)
        {
            _lobby = lobby;
        }

        /// <summary>
        /// The lobby closed by the player: the party is left (the match server closes a lobby its master leaves).
        /// </summary>
        public void lobbyDialogClosed()
        {
            _lobby = null;
            // While a raid is running the lobby is kept, so restoreRaidLobby can reopen it
            // afterwards.
            if (isConnected && !isPlaying())
            {
                cancelMatching();
                _raidCode = DataCode.Value.Invalid;
                _members.Clear();
            }
        }

        /// <summary>
        /// Party matching: the matcher box waits while the match server fills the party and starts the raid.
        /// </summary>
        public void startMatching()
        {
            // An open lobby dialog is required: the box is placed under the dialog's UI root, and
            // a null _lobby throws here.
            _matcher = MultiPlayRaidPartyMatcher.show(NGUITools.FindInParents<UIRoot>(_lobby.gameObject));
            // When the box closes or times out by itself, only the lobby view is reset; no cancel
            // is sent from that path.
            _matcher.eventCancelClicked += matcherClosed;
            Account account = Account.instance;
            MonoSingleton<MatchingManager>.instance.requestSyncRaidMatch(account.id, account.activeAvatar.id);
        }

        // The box closed by the player or its time out: the lobby is back to its start button.
        void matcherClosed(bool isTimeout)
        {
            _matcher = null;
            if (_lobby != null)
            {
                _lobby.showMatching(false);
            }
        }

        void closeMatcher()
        {
            if (_matcher != null)
            {
                _matcher.close(false);
                _matcher = null;
            }
        }

        public void cancelMatching()
        {
            Account account = Account.instance;
            MonoSingleton<MatchingManager>.instance.cancelSyncRaid(account.id, account.activeAvatar.id, _raidCode);
        }

        public void kickMember(AvatarId memberAvatarId)
        {
            MonoSingleton<MatchingManager>.instance.kickSyncRaid(memberAvatarId);
            // The member is removed locally at once, without waiting for a kick event from the
            // server.
            _members.Remove(memberAvatarId);
            updateLobby();
        }

        public void invitePlayer(AccountId accountId)
        {
            // The account is recorded before the invitation is sent, so a quick rejection still
            // finds it.
            _invitedAccounts.Add(accountId);
            MonoSingleton<ChatManager>.instance.sendRaidPartyInvitationMessage(_raidCode, _lobbyKey, accountId);
        }

        public DataCode.Value getRaidCode()
        {
            return _raidCode;
        }

        public bool isPlaying()
        {
            // Playing means the current scene is a multiplayer raid.
            return MonoSingleton<SceneManager>.instance.isMultiPlayRaid;
        }
    }
}
