using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Every party of the account, as the server keeps them.
	/// </summary>
	[Serializable]
	public class PartyInfoList
	{
		public List<PartyInfo> list;
	}
}
