/*
 * The payload sits in a nested Value object instead of at the top level, so the method name and
 * the payload are two separate members. The constructor writes every argument into that object.
 */
using System;

namespace Pelteto.Protocol
{
    /// <summary>
    /// Matching server message: the raid lobby master picks a friend by nickname to invite into
    /// the lobby.
    /// </summary>
    [Serializable]
    public class RaidSelectFriend
    {
        /// <summary>
        /// Holds every constructor argument; targetNickname names the friend that was picked.
        /// </summary>
        [Serializable]
        public class Value
        {
            public AccountId accountId;
            public AvatarId avatarId;
            public DataCode.Value raidDataCode;
            public AccountId lobbyMasterId;
            public UInt64 lobbyKey;
            public string targetNickname;
        }

        public string method = "raid.select.friend";
        /// <summary>
        /// This is created together with the message, so the constructor can fill it without a null
        /// check.
        /// </summary>
        public Value value = new Value();

        public RaidSelectFriend(AccountId accountId, AvatarId avatarId, DataCode.Value raidDataCode, AccountId lobbyMasterId, UInt64 lobbyKey, string targetNickname)
        {
            value.accountId = accountId;
            value.avatarId = avatarId;
            value.raidDataCode = raidDataCode;
            value.lobbyMasterId = lobbyMasterId;
            value.lobbyKey = lobbyKey;
            value.targetNickname = targetNickname;
        }
    }
}
