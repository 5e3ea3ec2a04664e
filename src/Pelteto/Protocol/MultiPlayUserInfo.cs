using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// What other players of a multiplayer room see of one user: avatar, costume, supporters and
	/// pets. A supporter is present only when its isValidSupporter flag is set.
	/// </summary>
	[Serializable]
	public class MultiPlayUserInfo
	{
		public AccountId accountId;
		public string nickname;
		public BaseAvatarInfo avatarInfo;
		public ItemInfo costumeInfo;
		public bool isCostumeVisible;
		public AccountAchievementRecord achievementRecord;
		public int representSupporter;
		public short level;
		public bool isValidSupporter1;
		public BaseSupporterInfo supporter1;
		public bool isValidSupporter2;
		public BaseSupporterInfo supporter2;
		public List<PetInfo> pets;
		public List<PetPassiveSkill> petSkills;
	}
}
