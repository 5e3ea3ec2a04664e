using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Represent supporter of an account, as shown to others.
	/// </summary>
	[Serializable]
	public class RepresentSupporterListInfo
	{
		public AccountId accountId;
		public DataCode.Value representSupporterId;
		public ulong representExperience;
		public int representBattlePower;
		/// <summary>
		/// Defaults to 1 when the payload omits it.
		/// </summary>
		public ushort skillLv = 1;
		/// <summary>
		/// When the account last took it into a stage; MinValue when never.
		/// </summary>
		public DateTime lastUseTimeUTC = DateTime.MinValue;
	}
}
