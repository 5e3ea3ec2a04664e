/*
 * A serializable request with a fixed method name; the constructor copies the account, avatar,
 * raid code, lobby master and lobby key unchanged.
 */
using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Joins the lobby that lobbyMasterId opened under lobbyKey.
	/// </summary>
	[Serializable]
	public class RaidJoinLobby
	{
		public string method = "raid.lobby.join";
		public AccountId accountId;
		public AvatarId avatarId;
		public DataCode.Value raidCode;
		public AccountId lobbyMasterId;
		/// <summary>
		/// This travels together with lobbyMasterId, and the constructor stores both without
		/// checking them.
		/// </summary>
		public UInt64 lobbyKey;

		public RaidJoinLobby(AccountId accountId, AvatarId avatarId, DataCode.Value raidCode, AccountId lobbyMasterId, UInt64 lobbyKey)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
			this.raidCode = raidCode;
			this.lobbyMasterId = lobbyMasterId;
			this.lobbyKey = lobbyKey;
		}
	}
}
