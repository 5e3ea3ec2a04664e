/*
 * A serializable match request: a fixed method name plus the account, avatar, party number,
 * auto-skill flag and pet party number, all copied from the constructor.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PvPMatchRequest
	{
		public string method = "pvp.match.request";
		public AccountId accountId;
		public AvatarId avatarId;
		public int partyNumber;
		public bool autoskill;
		public sbyte petPartyNo;

		public PvPMatchRequest(AccountId accountId, AvatarId avatarId, int partyNumber, bool autoskill, sbyte petPartyNo)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
			this.partyNumber = partyNumber;
			this.autoskill = autoskill;
			this.petPartyNo = petPartyNo;
		}
	}
}
