/*
 * A serializable request with a fixed method name; the constructor copies the account id, the
 * avatar id and the raid code.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RaidMakeLobby
	{
		public string method = "raid.lobby.make";
		public AccountId accountId;
		public AvatarId avatarId;
		public DataCode.Value raidCode;

		public RaidMakeLobby(AccountId accountId, AvatarId avatarId, DataCode.Value raidCode)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
			this.raidCode = raidCode;
		}
	}
}
