/*
 * A serializable view of another user: the account id, avatar, achievement record and costume.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class OtherUserInfo
	{
		public AccountId accountId;
		public BaseAvatarInfo avatarInfo;
		public AccountAchievementRecord achievementRecord;
		public CostumeItemInfo costumeInfo;
	}
}
