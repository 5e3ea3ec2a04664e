using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The own supporters of the three guild total war teams.
	/// </summary>
	[Serializable]
	public class GuildTotalWarUserInfo
	{
		public List<BaseSupporterInfo> teamMembers1;
		public List<BaseSupporterInfo> teamMembers2;
		public List<BaseSupporterInfo> teamMembers3;

		public void setGuildTotalWarUserInfo(Dictionary<PartyType, RaidParty> parties)
		{
			teamMembers1 = makeTeam(parties[PartyType.GuildTotalWarParty1]);
			teamMembers2 = makeTeam(parties[PartyType.GuildTotalWarParty2]);
			teamMembers3 = makeTeam(parties[PartyType.GuildTotalWarParty3]);
		}

		public void clearTeams()
		{
			teamMembers1 = new List<BaseSupporterInfo>();
			teamMembers2 = new List<BaseSupporterInfo>();
			teamMembers3 = new List<BaseSupporterInfo>();
		}

		static List<BaseSupporterInfo> makeTeam(RaidParty party)
		{
			List<BaseSupporterInfo> team = new List<BaseSupporterInfo>();
			Supporter[] members = party.getMembers();
			for (int i = 0; i < members.Length; i++)
			{
				if (members[i] != null)
				{
					team.Add(TotalWarUserInfo.makeSupporterInfo(members[i]));
				}
			}
			return team;
		}
	}
}
