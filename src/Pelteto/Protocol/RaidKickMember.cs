using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Kicks avatarId out of the lobby; the server sends it back to the lobby members.
	/// </summary>
	[Serializable]
	public class RaidKickMember
	{
		public string method = "raid.kick";
		public AvatarId avatarId;

		public RaidKickMember(AvatarId avatarId)
		{
			this.avatarId = avatarId;
		}
	}
}
