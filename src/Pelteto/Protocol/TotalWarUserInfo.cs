/*
 * Builds the three team lists of one total war side from one of three sources: the local account
 * and its parties, another user's team data, or a bot group taken from the bot and target tables.
 * Each setter fills accountId, nickname and the three lists. The makeTeam overloads and
 * makeSupporterInfo turn members into BaseSupporterInfo records, and GuildTotalWarUserInfo reuses
 * the party overload of makeTeam. When their data is missing, the list-based and bot builders give
 * an empty list, never null.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One side of a total war: the user and the supporters of its three teams.
	/// </summary>
	[Serializable]
	public class TotalWarUserInfo
	{
		/// <summary>
		/// Bots store 0 here; asAccountId casts the raw value back to AccountId.
		/// </summary>
		public ulong accountId;
		public string nickname;
		public byte difficulty;
		public List<BaseSupporterInfo> teamMembers1;
		public List<BaseSupporterInfo> teamMembers2;
		public List<BaseSupporterInfo> teamMembers3;

		public AccountId asAccountId { get { return (AccountId)accountId; } }

		/// <summary>
		/// The own account with the total war parties as they stand.
		/// </summary>
		public void setTotalWarLocalUserInfo(Dictionary<PartyType, RaidParty> parties)
		{
			Account account = Singleton<Account>.instance;
			accountId = (ulong)account.id;
			nickname = account.accountNick;
			// parties must hold all three total war keys, or the indexer throws after accountId
			// and nickname have already been written.
			teamMembers1 = makeTeam(parties[PartyType.TotalWarParty1]);
			teamMembers2 = makeTeam(parties[PartyType.TotalWarParty2]);
			teamMembers3 = makeTeam(parties[PartyType.TotalWarParty3]);
		}

		/// <summary>
		/// Another user's teams; a supporter's experience is the least of its level.
		/// </summary>
		public void setTotalWarOtherUserInfo(byte difficulty, TotalwarAccountInfo accountInfo, TotalwarInfo totalWarInfo)
		{
			this.difficulty = difficulty;
			accountId = (ulong)accountInfo.accountId;
			nickname = accountInfo.nickname;
			clearTeams();
			// If supporters is null or has fewer than three entries, the list overload of makeTeam
			// gives an empty team.
			List<TotalwarTeamInfo> teams = totalWarInfo.supporters;
			teamMembers1 = makeTeam(teams, 0);
			teamMembers2 = makeTeam(teams, 1);
			teamMembers3 = makeTeam(teams, 2);
		}

		/// <summary>
		/// A bot of the difficulty, named after its first team.
		/// </summary>
		public void setBotInfo(byte difficulty)
		{
			this.difficulty = difficulty;
			accountId = 0;
			// The one group index found for the difficulty names the bot and also picks all three
			// of its teams.
			uint groupIndex = TotalWarBotGroupTable.instance.getGroupIndexByDiffuculty(difficulty);
			// The bot's name is the localized name of team 1's bot group code.
			nickname = L10n.getDataCodeName(TotalWarBotGroupCode.getTotalWarBotGroupCode(groupIndex, 1));
			clearTeams();
			teamMembers1 = makeBotTeam(groupIndex, 1, difficulty);
			teamMembers2 = makeBotTeam(groupIndex, 2, difficulty);
			teamMembers3 = makeBotTeam(groupIndex, 3, difficulty);
		}

		// A bot team's supporters (totalwar_bot_group_table) at the least level of its challenger place (totalwar_target_table).
		static List<BaseSupporterInfo> makeBotTeam(uint groupIndex, int team, byte difficulty)
		{
			List<BaseSupporterInfo> members = new List<BaseSupporterInfo>();
			Schemas.totalwar_bot_group_t row = TotalWarBotGroupTable.instance.getTemplate(TotalWarBotGroupCode.getTotalWarBotGroupCode(groupIndex, team));
			TotalWarTargetTemplate place = TotalWarTargetTable.instance.getTemplate(TotalWarTargetCode.makeCode(difficulty));
			// A missing bot row or target row gives an empty team instead of an exception.
			if (row == null || place == null)
			{
				return members;
			}
			// A code of zero marks an empty position, so a row with codes A, 0, B, 0, 0 yields two
			// members.
			foreach (uint npcCode in new[] { row.team_supporter_1, row.team_supporter_2, row.team_supporter_3, row.team_supporter_4, row.team_supporter_5 })
			{
				if (npcCode != 0)
				{
					// Every bot member gets the target row's minimum level, skill level 1, no
					// equipment and 0 experience.
					members.Add(new BaseSupporterInfo { npcCode = npcCode, level = (ushort)place.entry.target_level_min, skillLevel = 1, equipments = new List<ItemInfo>() });
				}
			}
			return members;
		}

		public void clearTeams()
		{
			teamMembers1 = new List<BaseSupporterInfo>();
			teamMembers2 = new List<BaseSupporterInfo>();
			teamMembers3 = new List<BaseSupporterInfo>();
		}

		static public List<BaseSupporterInfo> makeTeam(RaidParty party)
		{
			List<BaseSupporterInfo> team = new List<BaseSupporterInfo>();
			Supporter[] members = party.getMembers();
			for (int i = 0; i < members.Length; i++)
			{
				// Empty positions are skipped, so a party of three slots with one null gives two
				// records.
				if (members[i] != null)
				{
					team.Add(makeSupporterInfo(members[i]));
				}
			}
			return team;
		}

		static List<BaseSupporterInfo> makeTeam(List<TotalwarTeamInfo> teams, int index)
		{
			List<BaseSupporterInfo> team = new List<BaseSupporterInfo>();
			// A missing list, an index past its end or a team without teamInfo gives an empty
			// team; if only two teams arrive, team three stays empty.
			if (teams == null || teams.Count <= index || teams[index].teamInfo == null)
			{
				return team;
			}
			List<TotalwarSupporterInfo> members = teams[index].teamInfo;
			for (int i = 0; i < members.Count; i++)
			{
				BaseSupporterInfo info = new BaseSupporterInfo();
				info.npcCode = (uint)NpcCode.getDataCode(members[i].supporterId, members[i].grade);
				info.level = (ushort)members[i].lv;
				// Experience is rebuilt as the level's minExp, or set to 0 when ExpTable has no
				// row for that level.
				ExpTemplate exp = ExpTable.instance.getTemplateByLevel(members[i].lv);
				info.experience = exp != null ? exp.minExp : 0;
				info.skillLevel = (ushort)members[i].skillLevel;
				info.equipments = new List<ItemInfo>();
				team.Add(info);
			}
			return team;
		}

		/// <summary>
		/// The supporter with the items of its ten equipment slots.
		/// </summary>
		static public BaseSupporterInfo makeSupporterInfo(Supporter supporter)
		{
			BaseSupporterInfo info = new BaseSupporterInfo();
			info.npcCode = (uint)supporter.dataCode;
			info.level = (ushort)supporter.currentLevel;
			info.experience = supporter.currentExperience;
			// A supporter without an active skill gets skill level 1.
			info.skillLevel = (ushort)(supporter.activeSkill != null ? supporter.activeSkill.level : 1);
			info.equipments = new List<ItemInfo>();
			// Slots 0 to 9 are checked in order, so equipments comes out sorted by slot and leaves
			// out empty slots.
			for (int i = 0; i < 10; i++)
			{
				EquipmentItem item = supporter.getEquippedItem((EquipSlot.Value)i);
				if (item != null)
				{
					info.equipments.Add(new ItemInfo(item, i));
				}
			}
			return info;
		}
	}
}
