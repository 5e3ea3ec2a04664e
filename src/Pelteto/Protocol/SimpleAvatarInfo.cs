/*
 * Gives a brief avatar summary with id, name, player code, and a level that starts at 1.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SimpleAvatarInfo
	{
		public AvatarId avatarId;
		public string name;
		public DataCode.Value playerCode;
		public short level = 1;
	}
}
