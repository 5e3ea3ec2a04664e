using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The account as the character selection screen reads it: nickname, currencies, open avatar
	/// slots and pet slots, the avatars and the one last selected, the tutorials played (a bit a TutorialCategory), and the
	/// last attendance record (null before the first day attended).
	/// </summary>
	[Serializable]
	public class AccountInfo
	{
		public string nickname;
		public uint gold;
		public uint cash;
		public uint subCash;
		public uint slotCount;
		public byte petSlot;
		public ulong selectedAvatarId;
		public List<AvatarInfo> avatars;
		public long tutorial;
		public AttendanceReward attendance;
	}
}
