using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Sent to leave raid matching; the server sends it back when matching was cancelled.
	/// </summary>
	[Serializable]
	public class RaidMatchCancel
	{
		public string method = "raid.match.cancel";
		public AccountId accountId;
		public AvatarId avatarId;
		public DataCode.Value raidCode;

		public RaidMatchCancel(AccountId accountId, AvatarId avatarId, DataCode.Value raidCode)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
			this.raidCode = raidCode;
		}
	}
}
