using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A chat line in the raid lobby, from avatarId.
	/// </summary>
	[Serializable]
	public class RaidLobbyChat
	{
		public string method = "raid.lobby.chat";
		public AvatarId avatarId;
		public string msg;

		public RaidLobbyChat(AvatarId avatarId)
		{
			this.avatarId = avatarId;
		}
	}
}
