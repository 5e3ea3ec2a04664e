/*
 * Holds three supporter lists, which are either filled from the guild total war parties through
 * TotalWarUserInfo.makeTeam or reset to empty.
 */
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

		/// <summary>
		/// parties must hold all three guild total war keys, because the Dictionary indexer throws
		/// KeyNotFoundException on a missing one; if Party2 is missing, teamMembers1 has already
		/// been replaced.
		/// </summary>
		public void setGuildTotalWarUserInfo(Dictionary<PartyType, RaidParty> parties)
		{
			teamMembers1 = TotalWarUserInfo.makeTeam(parties[PartyType.GuildTotalWarParty1]);
			teamMembers2 = TotalWarUserInfo.makeTeam(parties[PartyType.GuildTotalWarParty2]);
			teamMembers3 = TotalWarUserInfo.makeTeam(parties[PartyType.GuildTotalWarParty3]);
		}

		public void clearTeams()
		{
			teamMembers1 = new List<BaseSupporterInfo>();
			teamMembers2 = new List<BaseSupporterInfo>();
			teamMembers3 = new List<BaseSupporterInfo>();
		}
	}
}
