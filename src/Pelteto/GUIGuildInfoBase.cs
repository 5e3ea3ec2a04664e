/*
 * Fills a guild info panel from a GuildInfo. The account's own valid guild shows its notice from
 * the account's guild data, with placeholder text when empty, and the guild hall building level.
 * Any other guild shows its introduction and guildLv. guildPoint and guildContentsTitle are
 * optional and skipped when unassigned.
 */
using UnityEngine;
using System;
using Pelteto.Protocol;

namespace Pelteto
{
	[Serializable]
	public class GUIGuildInfoBase : MonoBehaviour
	{	
		[SerializeField]
		UISprite guildMark;

		[SerializeField]
		UILabel guildName;

		[SerializeField]
		UILabel guildLevel;

		[SerializeField]
		UILabel guildManager;

		[SerializeField]
		UILabel guildContentsTitle;

		[SerializeField]
		UILabel guildContents;

		[SerializeField]
		UILabel guildPoint; // 길드 점수
			
		public void updateContents(GuildInfo guildInfo)
		{
			guildMark.spriteName = guildInfo.guildEmblem;
			guildName.text = guildInfo.guildName; // 길드명
			guildManager.text = guildInfo.masterName; // 대길드장 이름

			if (null != guildPoint)
				guildPoint.text = L10n.toIntString(guildInfo.guildPoint); // 길드점수

			Account account = Singleton<Account>.instance;
			// Counting as the own guild needs a non-null, valid account guild whose id matches.
			if (account.guild != null && account.guild.isValid && guildInfo.guildId == account.guild.guildId)
			{
				if(null != guildContentsTitle)
					guildContentsTitle.text = L10n.getText(eTextType.txt_ui_notice);
				if( string.IsNullOrEmpty(account.guild.guildInfo.notice))
				{
					guildContents.text = L10n.getText(eTextType.txt_ui_notice_contents_max);
				}
				else
				{
					guildContents.text = account.guild.guildInfo.notice;
				}

				// 길드 본부 건물 레벨 정보
				guildLevel.text = string.Format("Lv{0}", guildInfo.getGuildObjectLevel(GuildHallItemType.GuildHall));
			}
			else
			{
				if(null != guildContentsTitle)
					guildContentsTitle.text = L10n.getText(eTextType.txt_ui_introduction_contents);
				guildContents.text = guildInfo.introduction; // 길드 소개

				// 목록 상에서는 길드 레벨을 보여준다
				guildLevel.text = string.Format("Lv{0}", guildInfo.guildLv);
			}
		}
	}
}
