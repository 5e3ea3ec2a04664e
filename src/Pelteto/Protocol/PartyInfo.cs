using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One party as the server keeps it: its type and its members by slot.
	/// </summary>
	[Serializable]
	public class PartyInfo
	{
		public PartyType partyType;
		public List<PartyMemberInfo> supporters;
	}
}
