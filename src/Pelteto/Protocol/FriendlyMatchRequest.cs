/*
 * A serializable request whose method string is fixed; the constructor copies its six arguments
 * unchanged into the other fields.
 */
using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Asks the match server for a friendly duel against targetId.
	/// </summary>
	[Serializable]
	public class FriendlyMatchRequest
	{
		/// <summary>
		/// No constructor assigns this field, so every instance carries the same call name.
		/// </summary>
		public string method = "friendly.match.request";
		public AccountId accountId;
		public AvatarId avatarId;
		public AvatarId targetId;
		public int partyNumber;
		public bool autoskill;
		/// <summary>
		/// This is signed, so a negative pet party number can be stored.
		/// </summary>
		public sbyte petPartyNo;

		public FriendlyMatchRequest(AccountId accountId, AvatarId avatarId, AvatarId targetId, int partyNumber, bool autoskill, sbyte petPartyNo)
		{
			this.accountId = accountId;
			this.avatarId = avatarId;
			this.targetId = targetId;
			this.partyNumber = partyNumber;
			this.autoskill = autoskill;
			this.petPartyNo = petPartyNo;
		}
	}
}
