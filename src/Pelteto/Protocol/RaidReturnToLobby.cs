/*
 * A serializable message that consists only of its fixed method name.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RaidReturnToLobby
	{
		public string method = "raid.lobby.return";
	}
}
