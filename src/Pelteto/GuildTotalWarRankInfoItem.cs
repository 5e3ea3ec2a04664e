/*
 * Fills one row of the guild total war ranking lists. Each row holds both a cooperative member
 * layout and a competition guild layout. Callers first call openCoopRankInfo or
 * openCompeteRankInfo to show one layout and pick the highlighted or normal background, then the
 * matching set method to fill it. Ranks 1 to 3 are shown as medal sprites and other ranks as
 * localized text.
 */
using System;
using Pelteto.Protocol;

namespace Pelteto
{
	public class GuildTotalWarRankInfoItem : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private GuildTotalWarCoopRankInfo _coopRankInfo;
		[UnityEngine.SerializeField]
		private GuildTotalWarCompeteRankInfo _competeRankInfo;
		[UnityEngine.SerializeField]
		private UISprite _bgSprite;
		/// <summary>
		/// Holds the avatar card object for the coop layout; it is passed by ref to
		/// GUIObject.activate on each setCoopRankInfo call.
		/// </summary>
		private UnityEngine.GameObject _avatarCardObject;

		public void openCoopRankInfo(bool isMine = false)
		{
			this._coopRankInfo.baseObject.SetActive(true);
			this._competeRankInfo.baseObject.SetActive(false);

			this.setBgSprite(isMine);
		}

		public void setCoopRankInfo(GuildMemberInfo member, ulong totalDamage, int rank)
		{
			AvatarCard avatarCard = GUIObject.activate<AvatarCard>(ref this._avatarCardObject, "AvatarCardMini", this._coopRankInfo.avatarCardTransform);
			var template = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate(member.playerCode);
			avatarCard.updatePlayerContents(template, member.name, false, member.level);

			this._coopRankInfo.accountNickLabel.text = member.nickname;
			this._coopRankInfo.avatarLevelNameLabel.text = member.name;
			this._coopRankInfo.damageLabel.text = L10n.toIntString<ulong>(totalDamage);
			this.setCoopRank(rank);
		}

		public void openCompeteRankInfo(bool isMine = false)
		{
			this._coopRankInfo.baseObject.SetActive(false);
			this._competeRankInfo.baseObject.SetActive(true);
			this.setBgSprite(isMine);
		}

		public void setCompeteRankInfo(GuildTotalWarCompetInfo info)
		{
			this._competeRankInfo.emblemSprite.spriteName = info.guildEmblem;
			this._competeRankInfo.guildLevelName.text = info.guildName;
			this._competeRankInfo.damageLabel.text = L10n.toIntString<Int64>(info.totalDamage);
			this.setCompeteRank(info.rank);
		}

		/// <summary>
		/// For ranks 1 to 3 the sprite is shown and named by getRankText. Any other value,
		/// including 0 or a negative rank, goes to the label.
		/// </summary>
		private void setCoopRank(int rank)
		{
			if (1 <= rank && rank <= 3)
			{
				this._coopRankInfo.rankSprite.gameObject.SetActive(true);
				this._coopRankInfo.rankLabel.gameObject.SetActive(false);
				this._coopRankInfo.rankSprite.spriteName = getRankText(rank);
			}
			else
			{
				this._coopRankInfo.rankLabel.gameObject.SetActive(true);
				this._coopRankInfo.rankSprite.gameObject.SetActive(false);
				this._coopRankInfo.rankLabel.text = getRankText(rank);
			}
		}

		private void setCompeteRank(int rank)
		{
			if (1 <= rank && rank <= 3)
			{
				this._competeRankInfo.rankSprite.gameObject.SetActive(true);
				this._competeRankInfo.rankLabel.gameObject.SetActive(false);
				this._competeRankInfo.rankSprite.spriteName = getRankText(rank);
			}
			else
			{
				this._competeRankInfo.rankLabel.gameObject.SetActive(true);
				this._competeRankInfo.rankSprite.gameObject.SetActive(false);
				this._competeRankInfo.rankLabel.text = getRankText(rank);
			}
		}

		/// <summary>
		/// Returns a sprite name for ranks 1 to 3 and display text otherwise, so each result fits
		/// only the matching branch of setCoopRank or setCompeteRank; rank 7 becomes the localized
		/// rank format filled with 7.
		/// </summary>
		private string getRankText(int rank)
		{
			if (rank == 1)
			{
				return "Medal_Gold";
			}
			else if(rank == 2)
			{
				return "Medal_Silver";
			}
			else if(rank == 3)
			{
				return "Medal_Bronze";
			}
			else
			{
				var text = L10n.getText("txt_ui_guild_totalwar_rank_1");
				return string.Format(text, L10n.toIntString<int>(rank));
			}
		}

		/// <summary>
		/// isMine selects the alternate background that callers use for the player's own row or
		/// guild.
		/// </summary>
		private void setBgSprite(bool isMine)
		{
			if (isMine)
			{
				this._bgSprite.spriteName = "SkillBase_B1";
			}
			else
			{
				this._bgSprite.spriteName = "SkillBase_B";
			}
		}
	}
}
