/*
 * A serializable request made of a fixed method name plus the account and avatar ids given to the
 * constructor.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PvPMatchCancel
	{
		public string method = "pvp.match.cancel";
		public AccountId accountId;
		public AvatarId avatarId;

		public PvPMatchCancel(AccountId accountId, AvatarId avatarId)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
		}
	}
}
