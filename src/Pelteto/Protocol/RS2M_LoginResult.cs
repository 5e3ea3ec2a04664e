/*
 * Carries a login reply: account and user ids, nickname, guest id, uuid, visibility, a new-account
 * flag, withdrawal state and linked platforms.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RS2M_LoginResult
	{
		public AccountId accountId;
		public string user_id = string.Empty;
		public byte withdraw;
		public string nickname;
		public string guest_id;
		public string uuid;
		public byte visible = 1;
		public bool isNew;
		public List<Rs2AppInfo.PlatformCode> linkedPlatforms;

		/// <summary>
		/// Any nonzero withdraw byte counts as withdrawn.
		/// </summary>
		public bool wasWithdrawn => withdraw != 0;
	}
}
