using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The avatar fields shared by the own avatar and the ones other players see.
	/// </summary>
	[Serializable]
	public class BaseAvatarInfo
	{
		public ulong avatarId;
		public ulong accountId;
		public string name;
		public uint playerCode;
		public ushort level;
		public ulong experience;
		public List<ItemInfo> equipments;
		public List<SkillInfo> skills;

		public AvatarId asAvatarId { get { return (AvatarId)avatarId; } }
		public DataCode.Value playerDataCode { get { return (DataCode.Value)playerCode; } }
	}
}
