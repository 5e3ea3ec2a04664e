/*
 * A serializable request made of a fixed method name plus the account and avatar ids from the
 * constructor.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RaidMatchRequest
	{
		public string method = "raid.match.request";
		public AccountId accountId;
		public AvatarId avatarId;

		public RaidMatchRequest(AccountId accountId, AvatarId avatarId)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
		}
	}
}
